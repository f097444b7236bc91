using System.Windows;
using Shared.Data.Entities;

namespace Shared.Client.Wpf.TerminalDialogs;

/// <summary>
/// Shows a production's state, lanes, start, and planned and produced quantities; the produced
/// quantity is the one of its production order document.
/// </summary>
public partial class ProductionStatusDialog : Window
{
    public ProductionStatusDialog(ProductionRunProduct productionRunProduct)
    {
        InitializeComponent();
        ProductTextBlock.Text = productionRunProduct.Product.Name;
        PackagingTextBlock.Text = productionRunProduct.ProductPackaging?.Name;
        StateTextBlock.Text = productionRunProduct.ProductionState?.Name;
        LanesTextBlock.Text = string.Join(", ", productionRunProduct.Lanes);
        StartDateTextBlock.Text = productionRunProduct.StartDate?.ToString("g");
        PlannedQuantityTextBlock.Text = productionRunProduct.PlannedQuantity.ToString("N0");
        ProducedQuantityTextBlock.Text = (productionRunProduct.ProductionOrderDocument?.QuantityProduced ?? 0).ToString("N0");
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();
}
