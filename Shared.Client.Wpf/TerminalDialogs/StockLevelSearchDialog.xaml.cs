using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Shared.Client.Interfaces;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DI.Infrastructure;
using Shared.Interfaces;

namespace Shared.Client.Wpf.TerminalDialogs;

/// <summary>
/// Lists the stock levels that match a filter. <see cref="Result"/> holds the stock level chosen
/// with OK or a double-click.
/// </summary>
public partial class StockLevelSearchDialog : Window
{
    private readonly InventoryFilter _filter;

    /// <summary>
    /// Creates the dialog for the stock levels matching <paramref name="filter"/>.
    /// </summary>
    /// <param name="filter">The criteria the stock levels are searched with.</param>
    public StockLevelSearchDialog(InventoryFilter filter)
    {
        InitializeComponent();
        _filter = filter;
    }

    /// <summary>
    /// Gets the stock level confirmed by the user.
    /// </summary>
    public StockLevel? Result { get; private set; }

    /// <summary>
    /// Loads the stock levels matching the filter.
    /// </summary>
    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            StockLevelsDataGrid.ItemsSource = await ServiceLocator.GetRequiredService<IInventoryService>()
                .GetStockLevelsAsync(_filter);
        }
        catch (Exception ex)
        {
            ServiceLocator.GetRequiredService<IMessageDialogManager>().ShowError(ex.Message, "Erro");
        }
    }

    /// <summary>
    /// A double-click on a row confirms that row; elsewhere (headers, empty space) it does nothing.
    /// </summary>
    private void StockLevelsDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (e.OriginalSource is DependencyObject source
            && ItemsControl.ContainerFromElement(StockLevelsDataGrid, source) is DataGridRow)
        {
            Confirm();
        }
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        Confirm();
    }

    /// <summary>
    /// Confirms the selected stock level and closes the dialog; without a selection the user is
    /// told to choose one.
    /// </summary>
    private void Confirm()
    {
        if (StockLevelsDataGrid.SelectedItem is not StockLevel stockLevel)
        {
            ServiceLocator.GetRequiredService<IMessageDialogManager>().ShowError("Escolha um stock", "Erro Validação");
            return;
        }

        Result = stockLevel;
        DialogResult = true;
    }

    /// <summary>
    /// Closes the dialog without a result.
    /// </summary>
    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }
}
