using System.Windows;
using System.Windows.Controls;
using Shared.Wpf.Components;

namespace Shared.Wpf.Behaviors;

/// <summary>
/// Provides attached properties and helper methods to configure <see cref="DataGridRow"/> behaviors.
/// </summary>
public static class DataGridRowHelper
{
    /// <summary>
    /// Identifies the <see cref="BindDataContextProperty"/> attached property.
    /// </summary>
    /// <remarks>
    /// When set to <c>true</c> on a <see cref="DataGridRow"/>, the row's
    /// <see cref="FrameworkElement.DataContext"/> is automatically replaced
    /// with the underlying business object if it is a <see cref="TreeGridElement"/>.
    /// </remarks>
    public static readonly DependencyProperty BindDataContextProperty =
        DependencyProperty.RegisterAttached(
            "BindDataContext",
            typeof(bool),
            typeof(DataGridRowHelper),
            new PropertyMetadata(false, OnBindDataContextChanged));

    /// <summary>
    /// Gets the value of the <see cref="BindDataContextProperty"/> for a given element.
    /// </summary>
    /// <param name="obj">The object whose property value should be returned.</param>
    /// <returns><c>true</c> if the DataContext binding helper is enabled; otherwise, <c>false</c>.</returns>
    public static bool GetBindDataContext(DependencyObject obj)
        => (bool)obj.GetValue(BindDataContextProperty);

    /// <summary>
    /// Sets the value of the <see cref="BindDataContextProperty"/> for a given element.
    /// </summary>
    /// <param name="obj">The object to set the property value on.</param>
    /// <param name="value">Whether to enable the DataContext binding helper.</param>
    public static void SetBindDataContext(DependencyObject obj, bool value)
        => obj.SetValue(BindDataContextProperty, value);

    /// <summary>
    /// Handles property changes for <see cref="BindDataContextProperty"/>.
    /// Subscribes to <see cref="FrameworkElement.DataContextChanged"/> when enabled.
    /// </summary>
    /// <param name="d">The dependency object that owns the property.</param>
    /// <param name="e">Event data containing old and new values.</param>
    private static void OnBindDataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Setting the property back to false does not unsubscribe, so a row keeps swapping its
        // DataContext once enabled.
        if (d is DataGridRow row && e.NewValue is bool enabled && enabled)
        {
            row.DataContextChanged += Row_DataContextChanged;
            // The row may already hold a TreeGridElement when the flag is set, so it is unwrapped
            // immediately rather than waiting for the next change.
            UpdateRowDataContext(row);
        }
    }

    /// <summary>
    /// Handles <see cref="FrameworkElement.DataContextChanged"/> events for rows.
    /// Ensures the row uses the underlying business object instead of <see cref="TreeGridElement"/>.
    /// </summary>
    private static void Row_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is DataGridRow row)
        {
            UpdateRowDataContext(row);
        }
    }
    
    /// <summary>
    /// If the row’s <see cref="FrameworkElement.DataContext"/> is a <see cref="TreeGridElement"/>,
    /// replaces it with the underlying <see cref="TreeGridElement.DataItem"/>.
    /// </summary>
    /// <param name="row">The row whose DataContext should be updated.</param>
    private static void UpdateRowDataContext(DataGridRow row)
    {
        if (row.DataContext is TreeGridElement treeElement)
        {
            // This assignment raises DataContextChanged again; the handler then sees the unwrapped
            // item, which is not a TreeGridElement unless DataItem itself is one, so the swap
            // stops after one step.
            row.DataContext = treeElement.DataItem;
        }
    }
}
