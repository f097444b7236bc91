using System.Windows.Controls;

namespace Shared.Wpf.Common;

/// <summary>
/// Base of the column models that describe a <see cref="DataGrid"/> column in code and build it.
/// Holds the settings every column shares: header, width and sorting.
/// </summary>
public abstract class DataGridColumnModel
{
    /// <summary>
    /// Gets or sets the text shown in the column header.
    /// </summary>
    public string Header { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the column width as <see cref="DataGridLength"/> writes it in XAML:
    /// "Auto", "SizeToHeader", "SizeToCells", "*", "2*" or a number of device-independent pixels.
    /// </summary>
    /// <value>Default is "Auto".</value>
    public string Width { get; set; } = "Auto";

    /// <summary>
    /// Gets or sets whether the user can sort the grid by this column.
    /// </summary>
    /// <value>Default is <c>true</c>.</value>
    public bool IsSortable { get; set; } = true;

    /// <summary>
    /// Gets or sets the property path the grid sorts by when the user sorts this column.
    /// </summary>
    /// <value>Default is <see cref="string.Empty"/>.</value>
    public string SortMemberPath { get; set; } = string.Empty;

    /// <summary>
    /// Creates the <see cref="DataGridColumn"/> described by this model.
    /// </summary>
    /// <returns>A new column with the model's settings applied.</returns>
    public abstract DataGridColumn CreateColumn();

    /// <summary>
    /// Converts a width written as in XAML ("Auto", "*", "2*", "120", ...) into a <see cref="DataGridLength"/>.
    /// </summary>
    /// <param name="width">The width text; blank means "Auto".</param>
    /// <returns>The corresponding <see cref="DataGridLength"/>.</returns>
    /// <exception cref="FormatException">The text is not a valid width.</exception>
    protected static DataGridLength ConvertToDataGridLength(string width)
    {
        if (string.IsNullOrWhiteSpace(width))
        {
            return DataGridLength.Auto;
        }

        // The invariant culture is used so that "1.5*" reads the same on every machine, as in XAML.
        return (DataGridLength)new DataGridLengthConverter().ConvertFromInvariantString(width.Trim())!;
    }
}
