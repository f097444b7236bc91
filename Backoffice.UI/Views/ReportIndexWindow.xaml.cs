using Backoffice.UI.ViewModels;
using Shared.Client.Wpf.Common;

namespace Backoffice.UI.Views;

/// <summary>
/// The view of ReportIndexVM: the report types, the templates of the selected type and their
/// commands.
/// </summary>
public partial class ReportIndexWindow : BackofficeWindow
{
    public ReportIndexWindow()
    {
        InitializeComponent();

        var viewModel = new ReportIndexVM { Window = this };
        viewModel.RequestClose += Close;
        DataContext = viewModel;
    }
}
