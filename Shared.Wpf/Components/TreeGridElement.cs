namespace Shared.Wpf.Components;

/// <summary>
/// A row of a tree-shaped <see cref="System.Windows.Controls.DataGrid"/> that wraps the business
/// object shown in it.
/// </summary>
/// <remarks>
/// <see cref="Behaviors.DataGridRowHelper"/> swaps a row's DataContext for <see cref="DataItem"/>,
/// so cell bindings address the business object directly.
/// </remarks>
public class TreeGridElement
{
    /// <summary>
    /// Gets or sets the business object this element wraps.
    /// </summary>
    public object? DataItem { get; set; }
}
