using System.Windows;
using Shared.Client.Wpf.ViewModels;

namespace Shared.Client.Wpf.TerminalDialogs;

/// <summary>
/// The view of ProductionPlanMapDetailViewModel: where the product's stock is.
/// </summary>
public partial class ProductionPlanMapDetailDialog : Window
{
    public ProductionPlanMapDetailDialog(ProductionPlanMapDetailViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();
}
