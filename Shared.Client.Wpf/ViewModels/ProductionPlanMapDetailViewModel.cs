/*
 * Loads and holds the stock levels of one product. The constructor resolves the inventory and
 * UI-thread services from the service locator and then starts a refresh. The refresh queries stock
 * levels filtered by the product's id and replaces the bound collection's contents on the UI
 * thread.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Shared.Client.Interfaces;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DI.Infrastructure;
using Shared.Interfaces;

namespace Shared.Client.Wpf.ViewModels;

/// <summary>
/// The stock levels of one product of the production plan.
/// </summary>
public partial class ProductionPlanMapDetailViewModel : ObservableObject
{
    private readonly IInventoryService _inventoryService;
    private readonly IUIThreadHelper _uiThreadHelper;

    public Product Product { get; }
    public ObservableCollection<StockLevel> StockLevels { get; } = [];

    public ProductionPlanMapDetailViewModel(Product product)
    {
        _inventoryService = ServiceLocator.GetRequiredService<IInventoryService>();
        _uiThreadHelper = ServiceLocator.GetRequiredService<IUIThreadHelper>();
        Product = product;

        // The refresh is not awaited, so the constructor returns before StockLevels is filled and
        // the collection starts empty.
        _ = RefreshStockLevelsAsync();
    }

    private async Task RefreshStockLevelsAsync()
    {
        var stockLevels = await _inventoryService.GetStockLevelsAsync(new InventoryFilter { ProductId = Product.Id });

        _uiThreadHelper.RunOnUIThread(() =>
        {
            StockLevels.Clear();
            foreach (var stockLevel in stockLevels)
            {
                StockLevels.Add(stockLevel);
            }
        });
    }
}
