using System.Globalization;
using System.Windows;
using Shared.Client.Interfaces;
using Shared.Data.Entities;
using Shared.DI.Infrastructure;
using Shared.Interfaces;

namespace Shared.Client.Wpf.TerminalDialogs;

/// <summary>
/// Asks where a stock level at the production's origin goes back to, and how much of it.
/// <see cref="Result"/> holds the destination and quantity confirmed with OK.
/// </summary>
public partial class ProductionReturnReplenishmentDialog : Window
{
    private readonly StockLevel _stockLevel;
    private readonly Location _defaultDestinationLocation;

    /// <summary>
    /// Creates the dialog for returning <paramref name="stockLevel"/>.
    /// </summary>
    /// <param name="stockLevel">The stock to return; its quantity is the most that can go.</param>
    /// <param name="defaultDestinationLocation">The destination selected at first.</param>
    /// <param name="quantity">The quantity shown at first.</param>
    public ProductionReturnReplenishmentDialog(StockLevel stockLevel, Location defaultDestinationLocation, decimal quantity)
    {
        InitializeComponent();
        _stockLevel = stockLevel;
        _defaultDestinationLocation = defaultDestinationLocation;

        ProductTextBlock.Text = stockLevel.Product.Name;
        LotTextBlock.Text = stockLevel.Lot?.Code ?? string.Empty;
        QuantityTextBox.Text = quantity.ToString(CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Gets the destination location and quantity confirmed by the user.
    /// </summary>
    public (Location, decimal)? Result { get; private set; }

    /// <summary>
    /// Loads the locations and selects the default destination.
    /// </summary>
    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            var locations = await ServiceLocator.GetRequiredService<ILocationService>().GetAllAsync();
            DestinationLocationComboBox.ItemsSource = locations;
            DestinationLocationComboBox.SelectedItem = locations.FirstOrDefault(l => l.Id == _defaultDestinationLocation.Id);
        }
        catch (Exception ex)
        {
            ServiceLocator.GetRequiredService<IMessageDialogManager>().ShowError(ex.Message, "Erro");
        }
    }

    /// <summary>
    /// Checks the destination and that the quantity is positive and not above the stock, then
    /// confirms. An invalid entry is reported and the dialog stays open.
    /// </summary>
    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        var messageDialogManager = ServiceLocator.GetRequiredService<IMessageDialogManager>();

        if (DestinationLocationComboBox.SelectedItem is not Location destinationLocation)
        {
            messageDialogManager.ShowError("Escolha o destino", "Erro Validação");
            return;
        }

        if (!decimal.TryParse(QuantityTextBox.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var quantity)
            || quantity <= 0
            || quantity > _stockLevel.Quantity)
        {
            messageDialogManager.ShowError(
                $"Quantidade inválida: deve ser maior que zero e até {_stockLevel.Quantity.ToString(CultureInfo.CurrentCulture)}",
                "Erro Validação"
            );
            return;
        }

        Result = (destinationLocation, quantity);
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
