namespace Shared.Wpf.Common;

/// <summary>
/// Specifies the horizontal alignment options for text within a DataGridColumn.
/// </summary>
public enum ColumnTextAlignment
{
    /// <summary>Aligns text to the left of the cell.</summary>
    Left,

    /// <summary>Centers text horizontally within the cell.</summary>
    Center,

    /// <summary>Aligns text to the right of the cell.</summary>
    Right,

    /// <summary>Justifies text to fill the cell width evenly.</summary>
    Justify
}
