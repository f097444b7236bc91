using System.Windows;
using System.Windows.Controls;
using Shared.Client.Interfaces;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DI.Infrastructure;
using Shared.Events;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Shared.Client.Wpf.TerminalDialogs;

/// <summary>
/// Edits which product each of an egg grader's own products packs, and saves the grader products
/// through the service.
/// </summary>
public partial class EggGraderSettingsDialog : Window
{
    private readonly Guid _eggGraderId;
    private List<EggGraderProduct> _eggGraderProducts = [];
    private List<Product> _products = [];

    /// <summary>
    /// Creates the dialog for the products of an egg grader.
    /// </summary>
    /// <param name="eggGraderId">The egg grader whose products are edited.</param>
    public EggGraderSettingsDialog(Guid eggGraderId)
    {
        InitializeComponent();
        _eggGraderId = eggGraderId;
    }

    /// <summary>
    /// Loads the products to choose from and the grader's products.
    /// </summary>
    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            _products = await ServiceLocator.GetRequiredService<IProductService>().GetAllAsync(new ProductFilter(), null);
            _eggGraderProducts = await ServiceLocator.GetRequiredService<IEggGraderProductService>().GetByEggGraderIdAsync(_eggGraderId);

            ProductColumn.ItemsSource = _products;
            EggGraderProductsDataGrid.ItemsSource = _eggGraderProducts;
        }
        catch (Exception ex)
        {
            ServiceLocator.GetRequiredService<IMessageDialogManager>().ShowError(ex.Message, "Erro");
        }
    }

    /// <summary>
    /// Saves every grader product, publishes each saved one as updated and closes the dialog.
    /// </summary>
    private async void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        // Ends an edit still open in the grid so its value is in the grader product.
        EggGraderProductsDataGrid.CommitEdit(DataGridEditingUnit.Row, true);
        SaveButton.IsEnabled = false;
        try
        {
            var eggGraderProductService = ServiceLocator.GetRequiredService<IEggGraderProductService>();
            var entityEventStore = ServiceLocator.GetRequiredService<IEntityEventStore>();
            foreach (var eggGraderProduct in _eggGraderProducts)
            {
                // The grid sets ProductId; the navigation follows it.
                eggGraderProduct.Product = _products.FirstOrDefault(p => p.Id == eggGraderProduct.ProductId);
                var saved = await eggGraderProductService.SaveAsync(eggGraderProduct);
                entityEventStore.Publish(new EntityUpdatedEvent<EggGraderProduct>(saved));
            }

            DialogResult = true;
        }
        catch (Exception ex)
        {
            ServiceLocator.GetRequiredService<IMessageDialogManager>().ShowError(ex.Message, "Erro");
            SaveButton.IsEnabled = true;
        }
    }

    /// <summary>
    /// Closes the dialog without saving.
    /// </summary>
    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }
}
