namespace Shared.Wpf.Common;

/// <summary>
/// Specifies the possible horizontal alignment options for a columns.
/// </summary>
public enum ColumnHorizontalAlignment
{
    /// <summary>Aligns the content to the left of the cell.</summary>
    Left,

    /// <summary>Centers the content horizontally within the cell.</summary>
    Center,

    /// <summary>Aligns the content to the right of the cell.</summary>
    Right,

    /// <summary>Stretches the content to fill the entire horizontal width of the cell.</summary>
    Stretch
}
