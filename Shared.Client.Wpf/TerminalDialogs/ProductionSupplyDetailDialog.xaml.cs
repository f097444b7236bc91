using System.Globalization;
using System.Windows;
using Shared.Client.Interfaces;
using Shared.Data.Entities;
using Shared.Data.Enums;
using Shared.DI.Infrastructure;
using Shared.Interfaces;

namespace Shared.Client.Wpf.TerminalDialogs;

/// <summary>
/// Adds a supply to a production run: the production system, the egg producer (type and code), the
/// lay date and the grader zones it feeds. <see cref="Result"/> holds the supply when the dialog
/// closes with OK; its status, order and next flag are left to the caller.
/// </summary>
public partial class ProductionSupplyDetailDialog : Window
{
    private readonly EggProductionSystem? _eggProductionSystem;

    /// <summary>
    /// Creates the dialog for a new supply.
    /// </summary>
    /// <param name="eggGrader">The grader whose zones are offered.</param>
    /// <param name="eggProductionSystem">The production system selected at first, if any.</param>
    /// <param name="productionRunSupply">Passed by the caller as null.</param>
    public ProductionSupplyDetailDialog(EggGrader eggGrader, EggProductionSystem? eggProductionSystem, ProductionRunSupply? productionRunSupply)
    {
        InitializeComponent();
        _eggProductionSystem = eggProductionSystem;

        EggProducerTypeComboBox.ItemsSource = Enum.GetValues<EggProducerTypeCode>();
        EggProducerTypeComboBox.SelectedItem = default(EggProducerTypeCode);
        ZonesListBox.ItemsSource = Enumerable.Range(1, eggGrader.NumberOfZones)
            .Select(zone => zone.ToString(CultureInfo.InvariantCulture))
            .ToList();
    }

    /// <summary>
    /// Gets the new supply confirmed with OK.
    /// </summary>
    public ProductionRunSupply? Result { get; private set; }

    /// <summary>
    /// Loads the production systems and selects the one given.
    /// </summary>
    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            var eggProductionSystems = await ServiceLocator.GetRequiredService<IEggProductionSystemService>().GetAllAsync();
            EggProductionSystemComboBox.ItemsSource = eggProductionSystems;

            EggProductionSystemComboBox.SelectedItem = eggProductionSystems.FirstOrDefault(s => s.Id == _eggProductionSystem?.Id);
        }
        catch (Exception ex)
        {
            ServiceLocator.GetRequiredService<IMessageDialogManager>().ShowError(ex.Message, "Erro");
        }
    }

    /// <summary>
    /// Checks the production system, producer type and code, lay date and zones, then confirms the supply.
    /// An invalid entry is reported and the dialog stays open.
    /// </summary>
    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        var messageDialogManager = ServiceLocator.GetRequiredService<IMessageDialogManager>();

        if (EggProductionSystemComboBox.SelectedItem is not EggProductionSystem eggProductionSystem)
        {
            messageDialogManager.ShowError("Escolha um modo de produção", "Erro Validação");
            return;
        }

        if (EggProducerTypeComboBox.SelectedItem is not EggProducerTypeCode eggProducerTypeCode)
        {
            messageDialogManager.ShowError("Escolha o tipo de produtor", "Erro Validação");
            return;
        }

        var eggProducerCode = EggProducerCodeTextBox.Text.Trim();
        if (eggProducerCode.Length == 0)
        {
            messageDialogManager.ShowError("Indique o código de produtor", "Erro Validação");
            return;
        }

        if (LayDatePicker.SelectedDate is not DateTime layDate)
        {
            messageDialogManager.ShowError("Indique a data de postura", "Erro Validação");
            return;
        }

        // Taken in list order, so the zones stay in ascending number order.
        var zones = ZonesListBox.Items.Cast<string>().Where(ZonesListBox.SelectedItems.Contains).ToList();
        if (zones.Count == 0)
        {
            messageDialogManager.ShowError("Escolha pelo menos uma zona", "Erro Validação");
            return;
        }

        var productionRunSupply = new ProductionRunSupply();
        productionRunSupply.EggProductionSystem = eggProductionSystem;
        productionRunSupply.EggProducerTypeCode = eggProducerTypeCode;
        productionRunSupply.EggProducerCode = eggProducerCode;
        productionRunSupply.LayDate = layDate;
        productionRunSupply.Zones = zones;

        Result = productionRunSupply;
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
