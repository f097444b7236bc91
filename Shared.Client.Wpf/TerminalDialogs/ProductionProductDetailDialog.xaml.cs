using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Shared.Client.Interfaces;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DI.Infrastructure;
using Shared.Interfaces;

namespace Shared.Client.Wpf.TerminalDialogs;

/// <summary>
/// Adds or edits a production of a production run: the product, its packaging, the grader lanes
/// it packs on, the planned quantity and its state. <see cref="Result"/> holds the production when
/// the dialog closes with OK.
/// </summary>
public partial class ProductionProductDetailDialog : Window
{
    /// <summary>
    /// The navigation data a production needs from its product: packagings, bill of materials with
    /// its component products, grade and size.
    /// </summary>
    private static readonly string[] ProductIncludes =
    [
        "ProductPackagings",
        "BOM",
        "BOM.BOMLines",
        "BOM.BOMLines.Product",
        "BOM.BOMLines.Product.ProductType",
        "EggGrade",
        "EggSize"
    ];

    private readonly EggProductionSystem _eggProductionSystem;
    private readonly List<Guid> _eggProducts;
    private readonly ProductionRunProduct? _productionRunProduct;

    /// <summary>
    /// Creates the dialog for a new production, or for editing <paramref name="productionRunProduct"/>.
    /// </summary>
    /// <param name="eggGrader">The grader whose lanes are offered.</param>
    /// <param name="eggProductionSystem">Only products of this production system are offered.</param>
    /// <param name="usedLanes">Lanes taken by other productions, left out of the choice.</param>
    /// <param name="eggProducts">Ids of the products already in the run, left out of the choice.</param>
    /// <param name="productionRunProduct">The production to edit, or null for a new one.</param>
    /// <param name="eggLayingDateMax">The last lay date the production may use, shown only.</param>
    public ProductionProductDetailDialog(
        EggGrader eggGrader,
        EggProductionSystem eggProductionSystem,
        List<string> usedLanes,
        List<Guid> eggProducts,
        ProductionRunProduct? productionRunProduct,
        DateTime eggLayingDateMax)
    {
        InitializeComponent();
        _eggProductionSystem = eggProductionSystem;
        _eggProducts = eggProducts;
        _productionRunProduct = productionRunProduct;

        LanesListBox.ItemsSource = Enumerable.Range(1, eggGrader.NumberOfLanes)
            .Select(lane => lane.ToString(CultureInfo.InvariantCulture))
            .Where(lane => !usedLanes.Contains(lane))
            .ToList();
        EggLayingDateMaxTextBox.Text = eggLayingDateMax.ToString("d", CultureInfo.CurrentCulture);

        if (productionRunProduct is not null)
        {
            foreach (var lane in LanesListBox.Items.Cast<string>().Where(productionRunProduct.Lanes.Contains))
            {
                LanesListBox.SelectedItems.Add(lane);
            }

            PlannedQuantityTextBox.Text = productionRunProduct.PlannedQuantity.ToString(CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// Gets the production confirmed with OK: the one passed in, edited, or a new one.
    /// </summary>
    public ProductionRunProduct? Result { get; private set; }

    /// <summary>
    /// Loads the products of the production system that are not yet in the run (the edited
    /// production's own product stays) and the production states, and selects the edited values
    /// or the "pending" state for a new production.
    /// </summary>
    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            var editedProductId = _productionRunProduct?.Product.Id;
            var products = (await ServiceLocator.GetRequiredService<IProductService>()
                    .GetAllAsync(new ProductFilter(), ProductIncludes))
                .Where(p => p.EggProductionSystemId == _eggProductionSystem.Id)
                .Where(p => p.Id is Guid id && (!_eggProducts.Contains(id) || id == editedProductId))
                .ToList();
            var productionStates = await ServiceLocator.GetRequiredService<IProductionStateService>().GetAllAsync();

            ProductComboBox.ItemsSource = products;
            ProductionStateComboBox.ItemsSource = productionStates;

            if (_productionRunProduct is null)
            {
                ProductionStateComboBox.SelectedItem = productionStates.FirstOrDefault(s => s.Code == "pending");
                return;
            }

            ProductionStateComboBox.SelectedItem = productionStates
                .FirstOrDefault(s => s.Id == _productionRunProduct.ProductionState?.Id);
            // Selecting the product fills the packaging list, so the packaging is matched after it.
            var product = products.FirstOrDefault(p => p.Id == editedProductId);
            ProductComboBox.SelectedItem = product;
            ProductPackagingComboBox.SelectedItem = product?.ProductPackagings?
                .FirstOrDefault(pp => pp.Id == _productionRunProduct.ProductPackaging?.Id);
        }
        catch (Exception ex)
        {
            ServiceLocator.GetRequiredService<IMessageDialogManager>().ShowError(ex.Message, "Erro");
        }
    }

    /// <summary>
    /// Offers the packagings of the chosen product; a single packaging is selected at once.
    /// </summary>
    private void ProductComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var productPackagings = (ProductComboBox.SelectedItem as Product)?.ProductPackagings;
        ProductPackagingComboBox.ItemsSource = productPackagings;
        ProductPackagingComboBox.SelectedItem = productPackagings?.Count == 1 ? productPackagings[0] : null;
    }

    /// <summary>
    /// Checks the product, lanes, planned quantity and state, then confirms the production. An
    /// invalid entry is reported and the dialog stays open.
    /// </summary>
    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        var messageDialogManager = ServiceLocator.GetRequiredService<IMessageDialogManager>();

        if (ProductComboBox.SelectedItem is not Product product)
        {
            messageDialogManager.ShowError("Escolha um produto", "Erro Validação");
            return;
        }

        // Taken in list order, so the lanes stay in ascending number order.
        var lanes = LanesListBox.Items.Cast<string>().Where(LanesListBox.SelectedItems.Contains).ToList();
        if (lanes.Count == 0)
        {
            messageDialogManager.ShowError("Escolha pelo menos uma linha", "Erro Validação");
            return;
        }

        if (!decimal.TryParse(PlannedQuantityTextBox.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var plannedQuantity))
        {
            messageDialogManager.ShowError("Quantidade planeada inválida", "Erro Validação");
            return;
        }

        if (ProductionStateComboBox.SelectedItem is not ProductionState productionState)
        {
            messageDialogManager.ShowError("Escolha um estado", "Erro Validação");
            return;
        }

        var productionRunProduct = _productionRunProduct ?? new ProductionRunProduct();
        productionRunProduct.Product = product;
        productionRunProduct.ProductPackaging = ProductPackagingComboBox.SelectedItem as ProductPackaging;
        productionRunProduct.BOM = product.BOM;
        productionRunProduct.Lanes = lanes;
        productionRunProduct.PlannedQuantity = plannedQuantity;
        productionRunProduct.ProductionState = productionState;

        Result = productionRunProduct;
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
