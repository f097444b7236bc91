using System.Windows;
using Shared.Client.Wpf.ViewModels;

namespace Shared.Client.Wpf.TerminalDialogs;

/// <summary>
/// The view of ProductionPlanMapViewModel: what the confirmed orders still need, by delivery day.
/// </summary>
public partial class ProductionPlanMapDialog : Window
{
    public ProductionPlanMapDialog(ProductionPlanMapViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        viewModel.RequestClose += (confirmed, _) => DialogResult = confirmed;
    }
}
