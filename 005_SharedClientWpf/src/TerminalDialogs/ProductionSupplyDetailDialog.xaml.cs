using System.Globalization;
using System.Windows;
using Shared.Client.Interfaces;
using Shared.Data.Entities;
using Shared.Data.Enums;
using Shared.DI.Infrastructure;
using Shared.Interfaces;

namespace Shared.Client.Wpf.TerminalDialogs;

/// <summary>
/// Adds or edits a supply of a production run: the production system, the egg producer (type and
/// code), the lay date and the grader zones it feeds. <see cref="Result"/> holds the supply when
/// the dialog closes with OK; its status, order and next flag are left to the caller.
/// </summary>
public partial class ProductionSupplyDetailDialog : Window
{
    private readonly EggProductionSystem? _eggProductionSystem;
    private readonly ProductionRunSupply? _productionRunSupply;

    /// <summary>
    /// Creates the dialog for a new supply, or for editing <paramref name="productionRunSupply"/>.
    /// </summary>
    /// <param name="eggGrader">The grader whose zones are offered.</param>
    /// <param name="eggProductionSystem">The production system selected at first, if any.</param>
    /// <param name="productionRunSupply">The supply to edit, or null for a new one.</param>
    public ProductionSupplyDetailDialog(EggGrader eggGrader, EggProductionSystem? eggProductionSystem, ProductionRunSupply? productionRunSupply)
    {
        InitializeComponent();
        _eggProductionSystem = eggProductionSystem;
        _productionRunSupply = productionRunSupply;

        EggProducerTypeComboBox.ItemsSource = Enum.GetValues<EggProducerTypeCode>();
        EggProducerTypeComboBox.SelectedItem = productionRunSupply?.EggProducerTypeCode ?? default(EggProducerTypeCode);
        ZonesListBox.ItemsSource = Enumerable.Range(1, eggGrader.NumberOfZones)
            .Select(zone => zone.ToString(CultureInfo.InvariantCulture))
            .ToList();

        if (productionRunSupply is not null)
        {
            EggProducerCodeTextBox.Text = productionRunSupply.EggProducerCode;
            LayDatePicker.SelectedDate = productionRunSupply.LayDate;
            foreach (var zone in ZonesListBox.Items.Cast<string>().Where(productionRunSupply.Zones.Contains))
            {
                ZonesListBox.SelectedItems.Add(zone);
            }
        }
    }

    /// <summary>
    /// Gets the supply confirmed with OK: the one passed in, edited, or a new one.
    /// </summary>
    public ProductionRunSupply? Result { get; private set; }

    /// <summary>
    /// Loads the production systems and selects the edited supply's system, or the one given.
    /// </summary>
    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            var eggProductionSystems = await ServiceLocator.GetRequiredService<IEggProductionSystemService>().GetAllAsync();
            EggProductionSystemComboBox.ItemsSource = eggProductionSystems;

            var selectedId = (_productionRunSupply?.EggProductionSystem ?? _eggProductionSystem)?.Id;
            EggProductionSystemComboBox.SelectedItem = eggProductionSystems.FirstOrDefault(s => s.Id == selectedId);
        }
        catch (Exception ex)
        {
            ServiceLocator.GetRequiredService<IMessageDialogManager>().ShowError(ex.Message, "Erro");
        }
    }

    /// <summary>
    /// Searches the egg producers of the selected production system and takes the chosen one's
    /// code and type.
    /// </summary>
    private void SearchButton_Click(object sender, RoutedEventArgs e)
    {
        var eggProductionSystemId = (EggProductionSystemComboBox.SelectedItem as EggProductionSystem)?.Id;
        var dialog = new EggProducerSearchDialog(eggProductionSystemId) { Owner = this };
        if (dialog.ShowDialog() is not true || dialog.Result is null)
        {
            return;
        }

        EggProducerCodeTextBox.Text = dialog.Result.Code;
        EggProducerTypeComboBox.SelectedItem = dialog.Result.EggProducerTypeCode;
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

        var productionRunSupply = _productionRunSupply ?? new ProductionRunSupply();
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
