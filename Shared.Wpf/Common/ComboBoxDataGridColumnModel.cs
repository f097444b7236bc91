using System.Collections;
using System.Windows.Controls;
using System.Windows.Data;

namespace Shared.Wpf.Common;

/// <summary>
/// Defines a combo box column for a <see cref="DataGrid"/>.
/// Includes configuration for item source, display member path, and selected item binding.
/// </summary>
public class ComboBoxDataGridColumnModel : DataGridColumnModel
{
    /// <summary>
    /// Gets or sets the collection of items to display in the combo box.
    /// </summary>
    public required IEnumerable ItemsSource { get; set; }

    /// <summary>
    /// Gets or sets the property path used to display items in the combo box.
    /// </summary>
    public required string DisplayMemberPath { get; set; }

    /// <summary>
    /// Gets or sets the binding path for the selected item.
    /// </summary>
    public required string SelectedItemBinding { get; set; }

    /// <summary>
    /// Gets or sets the property path used for the selected value (instead of the item itself).
    /// </summary>
    public required string SelectedValuePath { get; set; }

    /// <summary>
    /// Gets or sets the binding path for the selected value.
    /// </summary>
    public required string SelectedValueBinding { get; set; }

    /// <summary>
    /// Creates a <see cref="DataGridComboBoxColumn"/> based on the current model definition.
    /// </summary>
    /// <returns>
    /// A <see cref="DataGridComboBoxColumn"/> with all model properties applied.
    /// </returns>
    public override DataGridColumn CreateColumn()
    {
        // An empty path leaves its binding unset, so a column can bind only the item or only the value.
        DataGridComboBoxColumn column = new()
        {
            Header = Header,
            ItemsSource = ItemsSource,
            DisplayMemberPath = DisplayMemberPath,
            SelectedItemBinding = string.IsNullOrEmpty(SelectedItemBinding) ? null : new Binding(SelectedItemBinding),
            SelectedValuePath = SelectedValuePath,
            SelectedValueBinding = string.IsNullOrEmpty(SelectedValueBinding) ? null : new Binding(SelectedValueBinding),
            Width = ConvertToDataGridLength(Width),
            CanUserSort = IsSortable,
            SortMemberPath = SortMemberPath
        };

        // A new column and new Binding objects are built on each call, so one model can produce
        // columns for several grids without sharing instances.
        return column;
    }
}
