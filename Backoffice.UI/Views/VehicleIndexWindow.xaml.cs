/*
 * WPF window code-behind that builds its XAML content, then sets its data context to a
 * VehicleIndexVM obtained from the service locator.
 */
using System.Windows.Controls;
using Backoffice.UI.ViewModels;
using Shared.DI.Infrastructure;
using Backoffice.UI;
using Shared.Client.Wpf.Common;

namespace Backoffice.UI.Views;

public partial class VehicleIndexWindow : BackofficeWindow
{
    public VehicleIndexWindow()
    {
        InitializeComponent();

        DataContext = ServiceLocator.GetRequiredService<VehicleIndexVM>();
    }
}
