/*
 * Shows the production's product name, then loads the packaging-label report files and the local
 * and connected printers when the window opens. On Print it checks the printer text, the chosen
 * report and the copy count, puts them in Result and closes with DialogResult true. A load failure
 * is shown as an error and leaves the rest of the lists unfilled.
 */
using System.Printing;
using System.Windows;
using Reporting;
using Reporting.Interfaces;
using Shared.Client.Interfaces;
using Shared.Common.Models;
using Shared.DI.Infrastructure;

namespace Shared.Client.Wpf.TerminalDialogs;

/// <summary>
/// Asks where and how to print a production's packaging label: the printer, the packaging-label
/// report and the number of copies.
/// </summary>
public partial class PrintPackagingLabelDialog : Window
{
    private const string PackagingLabelsReportTypeId = "packaginglabels";

    private readonly IMessageDialogManager _messageDialogManager;
    private readonly IReportFileService _reportFileService;

    /// <summary>
    /// The printer, the report and the copies, once the user prints.
    /// </summary>
    public (string Printer, ReportFile ReportFile, int Copies)? Result { get; private set; }

    public PrintPackagingLabelDialog(ProductionRunProductModel productionRunProduct)
    {
        _messageDialogManager = ServiceLocator.GetRequiredService<IMessageDialogManager>();
        _reportFileService = ServiceLocator.GetRequiredService<IReportFileService>();
        InitializeComponent();
        ProductTextBlock.Text = productionRunProduct.Product.Name;
    }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            var reportFiles = await _reportFileService.GetAllAsync(false);
            ReportComboBox.ItemsSource = reportFiles.Where(r => r.ReportTypeId == PackagingLabelsReportTypeId).ToList();
            ReportComboBox.SelectedIndex = 0;

            // The print server is disposed at the end of the try block, so the queue names are
            // copied into a list before then.
            using var printServer = new LocalPrintServer();
            PrinterComboBox.ItemsSource = printServer
                .GetPrintQueues([EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections])
                .Select(q => q.FullName)
                .ToList();
            // Print reads the combo box Text, so putting the default printer's full name here is
            // what selects it when the user changes nothing.
            PrinterComboBox.Text = LocalPrintServer.GetDefaultPrintQueue().FullName;
        }
        catch (Exception ex)
        {
            _messageDialogManager.ShowError(ex.Message, "Erro");
        }
    }

    private void PrintButton_Click(object sender, RoutedEventArgs e)
    {
        // The printer is taken as text, so a name not in the list still passes this check.
        if (string.IsNullOrWhiteSpace(PrinterComboBox.Text) || ReportComboBox.SelectedItem is not ReportFile reportFile)
        {
            _messageDialogManager.Show("Escolha a impressora e o relatório", "Erro");
            return;
        }

        // Copies must parse as an integer of at least 1; "0", "-2" or "two" are rejected and the
        // dialog stays open.
        if (!int.TryParse(CopiesTextBox.Text, out var copies) || copies < 1)
        {
            _messageDialogManager.Show("Número de cópias inválido", "Erro");
            return;
        }

        Result = (PrinterComboBox.Text, reportFile, copies);
        DialogResult = true;
    }
}
