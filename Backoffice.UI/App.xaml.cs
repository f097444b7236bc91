using System.IO;
using System.Windows;
using Backoffice.UI.ViewModels;
using Backoffice.UI.Views;
using Microsoft.Extensions.DependencyInjection;
using ReportEngine;
using Reporting.Interfaces;
using Reporting.Services;
using Shared.Client.Interfaces;
using Shared.Client.Wpf.Helper;
using Shared.Client.Wpf.Managers;
using Shared.DI.Infrastructure;
using Shared.Events;
using Shared.Events.Interfaces;

namespace Backoffice.UI;

/// <summary>
/// Registers the services the Backoffice screens pull from ServiceLocator and opens them. Report
/// templates live in the Reports folder beside the program; the report engine's stand-in writes
/// its prints to the PrintOutput folder beside it.
/// </summary>
public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        ServiceLocator.SetServiceProvider(new ServiceCollection()
            .AddSingleton<IEntityEventStore, EntityEventStore>()
            .AddSingleton<IReportFileService>(sp => new ReportFileService(
                Path.Combine(AppContext.BaseDirectory, "Reports"), sp.GetRequiredService<IEntityEventStore>()))
            .AddSingleton<ReportTypeService>()
            .AddSingleton<IReportManager>(new ReportManager(Path.Combine(AppContext.BaseDirectory, "PrintOutput")))
            .AddSingleton<IMessageDialogManager, WpfMessageDialogManager>()
            .AddSingleton<IUIThreadHelper, UIThreadHelper>()
            .AddTransient<VehicleIndexVM>()
            .BuildServiceProvider());

        new VehicleIndexWindow().Show();
        new ReportIndexWindow().Show();
    }
}
