using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Data.Entities.Models;
using Shared.Client.Interfaces;
using Shared.Data.Enums;
using Shared.Data.Filters;
using Shared.DI.Infrastructure;
using Shared.Interfaces;

namespace Shared.Client.Wpf.TerminalDialogs;

/// <summary>
/// Lists the egg producers of a production system, filtered by code or name as the user types.
/// <see cref="Result"/> holds the producer chosen with OK or a double-click.
/// </summary>
public partial class EggProducerSearchDialog : Window
{
    private readonly Guid? _eggProductionSystemId;
    private List<EggSource> _eggSources = [];

    /// <summary>
    /// Creates the dialog for the producers of a production system.
    /// </summary>
    /// <param name="eggProductionSystemId">The production system, or null for all systems.</param>
    public EggProducerSearchDialog(Guid? eggProductionSystemId)
    {
        InitializeComponent();
        _eggProductionSystemId = eggProductionSystemId;
    }

    /// <summary>
    /// Gets the producer confirmed by the user.
    /// </summary>
    public EggProducer? Result { get; private set; }

    /// <summary>
    /// Loads the egg sources of the production system.
    /// </summary>
    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            _eggSources = await ServiceLocator.GetRequiredService<IEggSourceService>()
                .GetAllAsync(new EggSourceFilter { EggProductionSystemId = _eggProductionSystemId });
            ApplySearch();
        }
        catch (Exception ex)
        {
            ServiceLocator.GetRequiredService<IMessageDialogManager>().ShowError(ex.Message, "Erro");
        }
    }

    /// <summary>
    /// Shows the sources whose producer code or name contains the search text, ignoring case.
    /// </summary>
    private void ApplySearch()
    {
        var text = SearchTextBox.Text.Trim();
        EggSourcesDataGrid.ItemsSource = _eggSources
            .Where(s => s.EggProducerCode.Contains(text, StringComparison.CurrentCultureIgnoreCase)
                || s.SupplierName.Contains(text, StringComparison.CurrentCultureIgnoreCase))
            .ToList();
    }

    private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        ApplySearch();
    }

    /// <summary>
    /// A double-click on a row confirms that row; elsewhere (headers, empty space) it does nothing.
    /// </summary>
    private void EggSourcesDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (e.OriginalSource is DependencyObject source
            && ItemsControl.ContainerFromElement(EggSourcesDataGrid, source) is DataGridRow)
        {
            Confirm();
        }
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        Confirm();
    }

    /// <summary>
    /// Turns the selected source into its producer and closes the dialog; without a selection the
    /// user is told to choose one.
    /// </summary>
    private void Confirm()
    {
        if (EggSourcesDataGrid.SelectedItem is not EggSource eggSource)
        {
            ServiceLocator.GetRequiredService<IMessageDialogManager>().ShowError("Escolha um produtor", "Erro Validação");
            return;
        }

        Result = new EggProducer
        {
            Code = eggSource.EggProducerCode,
            Name = eggSource.SupplierName,
            EggProducerTypeCode = eggSource.EggSourceTypeCode == EggSourceTypeCode.Internal
                ? EggProducerTypeCode.Farm
                : EggProducerTypeCode.External
        };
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
