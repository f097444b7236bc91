/*
 * Lists raw-egg stock as one row per product and lot, filtered by egg production system, egg
 * producer and lay date, and lets the user pick a row. The constructor resolves services,
 * subscribes to document changes, applies the default filters and starts an unawaited load: lot
 * and document types first, then production systems, then items. Every filter change and every
 * document change calls RefreshItemsAsync, which runs GetItems on the UI thread and keeps only the
 * newest result. GetItems sums stock per lot and finds each lot's origin by searching documents of
 * type "RM" or "GR". Cancel and Confirm raise RequestClose for the hosting window.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Data.Entities.Models;
using Shared.Client.Interfaces;
using Shared.Client.Wpf.TerminalDialogs;
using Shared.Data.Entities;
using Shared.Data.Enums;
using Shared.Data.Filters;
using Shared.DI.Infrastructure;
using Shared.Events;
using Shared.Events.Interfaces;
using Shared.Interfaces;
using System.Collections.ObjectModel;

namespace Shared.Client.Wpf.ViewModels;

public partial class ProductionStockMapViewModel : ObservableObject
{
    /// <summary>
    /// One row of the map: a lot's summed quantity expressed in its product's UOM, plus where the
    /// lot came from.
    /// </summary>
    public class ProductionStockMapItem
    {
        public required EggProducerTypeCode EggProducerTypeCode { get; init; }
        public required Location? Location { get; init; }
        public required Supplier? Supplier { get; init; }
        public required Product Product { get; init; }
        public required Lot Lot { get; init; }
        public required DateTime? LayDate { get; init; }
        public required decimal Quantity { get; init; }
        public required UOM UOM { get; init; }

        /// <summary>
        /// Location is only set on Farm rows and Supplier only on External rows, so this shows
        /// whichever was found, or an empty string when no matching document was found.
        /// </summary>
        public string SupplierName => Location?.Name ?? Supplier?.Name ?? string.Empty;
    }

    private readonly IDocumentService _documentService;
    private readonly IDocumentTypeService _documentTypeService;
    private readonly IEggProductionSystemService _eggProductionSystemService;
    private readonly IEntityEventStore _entityEventStore;
    private readonly IInventoryService _inventoryService;
    private readonly ILotTypeService _lotTypeService;
    private readonly IMessageDialogManager _messageDialogManager;
    private readonly IProductTypeService _productTypeService;
    private readonly ISupplierService _supplierService;
    private readonly IUIThreadHelper _uiThreadHelper;
    private readonly IUOMService _uomService;

    /// <summary>
    /// Raised with (true, selected item) by Confirm and with (false, null) by Cancel.
    /// </summary>
    public event Action<bool, ProductionStockMapItem?>? RequestClose;

    private List<DocumentType> _documentTypes = new();
    private List<LotType> _lotTypes = new();
    /// <summary>
    /// Incremented by each refresh; a refresh whose number is no longer the latest discards its
    /// result.
    /// </summary>
    private int _refreshVersion;

    [ObservableProperty]
    protected ObservableCollection<EggProductionSystem> eggProductionSystems = new();

    [ObservableProperty]
    protected EggProductionSystem? selectedEggProductionSystem;

    [ObservableProperty]
    protected EggProducer? selectedEggProducer;

    [ObservableProperty]
    protected DateTime? selectedLayDate;

    public ObservableCollection<ProductionStockMapItem> Items { get; } = new();

    /// <summary>
    /// Notifies ConfirmCommand so its enabled state follows the selection through CanConfirm.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public ProductionStockMapItem? selectedItem;

    [ObservableProperty]
    private bool isSelection;

    public ProductionStockMapViewModel(bool isSelection, EggProductionSystem? defaultEggProductionSystem = null, EggProducer? defaultEggProducer = null)
    {
        // Service Injections
        _documentService = ServiceLocator.GetRequiredService<IDocumentService>();
        _documentTypeService = ServiceLocator.GetRequiredService<IDocumentTypeService>();
        _eggProductionSystemService = ServiceLocator.GetRequiredService<IEggProductionSystemService>();
        _entityEventStore = ServiceLocator.GetRequiredService<IEntityEventStore>();
        _inventoryService = ServiceLocator.GetRequiredService<IInventoryService>();
        _lotTypeService = ServiceLocator.GetRequiredService<ILotTypeService>();
        _messageDialogManager = ServiceLocator.GetRequiredService<IMessageDialogManager>();
        _productTypeService = ServiceLocator.GetRequiredService<IProductTypeService>();
        _supplierService = ServiceLocator.GetRequiredService<ISupplierService>();
        _uiThreadHelper = ServiceLocator.GetRequiredService<IUIThreadHelper>();
        _uomService = ServiceLocator.GetRequiredService<IUOMService>();

        // Any document change reloads the map, since the documents decide each row's supplier or
        // location; the refresh is not awaited.
        _entityEventStore.RegisterHandler<EntityChangedEvent<Document>>(evt =>
        {
            RefreshItemsAsync();
        });

        IsSelection = isSelection;
        // These assignments raise the change handlers below, so refreshes start here, before the
        // lookups are loaded.
        SelectedEggProductionSystem = defaultEggProductionSystem;
        SelectedEggProducer = defaultEggProducer;
        // Not awaited, so the constructor returns before the lookups load. GetItems reads
        // _lotTypes and _documentTypes and returns nothing until they are filled.
        LoadDataAsync();
    }

    /// <summary>
    /// The lookups must be loaded before any refresh can produce rows; RefreshDataAsync may itself
    /// change the selected system and start a refresh, and the explicit refresh afterwards covers
    /// the case where it does not.
    /// </summary>
    private async Task LoadDataAsync()
    {
        _lotTypes = await _lotTypeService.GetAllAsync();
        _documentTypes = await _documentTypeService.GetAllAsync();

        await RefreshDataAsync();
        await RefreshItemsAsync();
    }

    private async Task RefreshDataAsync()
    {
        await Task.WhenAll(
            RefreshEggProductionSystems()
        );
    }

    /// <summary>
    /// The reloaded systems are new objects, so the selection is restored by Id; if nothing was
    /// selected or the Id is gone, the first system is chosen, leaving the selection null only when
    /// the list is empty.
    /// </summary>
    private async Task RefreshEggProductionSystems()
    {
        var eggProductionSystems = await _eggProductionSystemService.GetAllAsync();
        var selectedEggProductionSystemId = SelectedEggProductionSystem?.Id;
        EggProductionSystems.Clear();
        foreach (var eggProductionSystem in eggProductionSystems)
        {
            EggProductionSystems.Add(eggProductionSystem);
        }
        SelectedEggProductionSystem = selectedEggProductionSystemId == null
            ? null
            : EggProductionSystems.FirstOrDefault(eps => eps.Id == selectedEggProductionSystemId);
        if (SelectedEggProductionSystem == null)
        {
            SelectedEggProductionSystem = EggProductionSystems.FirstOrDefault();
        }
    }

    /// <summary>
    /// Builds the rows from stock levels of the "rawegg" product type, narrowed by the current
    /// filters, and resolves each row's origin; any exception here is caught and shown by
    /// RefreshItemsAsync.
    /// </summary>
    private async Task<List<ProductionStockMapItem>> GetItems()
    {
        // Guards against refreshes started by the constructor's defaults before the lookups load.
        if (_lotTypes.Count == 0 || _documentTypes.Count == 0)
            return new();

        var uoms = await _uomService.GetAllAsync();
        var productTypes = await _productTypeService.GetAllAsync();
        // First throws when no product type has this code.
        var rawEggProductType = productTypes.First(pt => pt.Code == "rawegg");

        var stockLevels = await _inventoryService.GetStockLevelsAsync(new InventoryFilter
        {
            ProductTypeIds = new List<Guid> { rawEggProductType.Id!.Value }
        });

        // Stock without a lot can't be mapped to a lot row, so it is dropped before any filtering.
        var filteredStockLevels = stockLevels.Where(sl => sl.Lot != null);

        if (SelectedEggProductionSystem != null)
        {
            filteredStockLevels = filteredStockLevels.Where(sl => sl.Lot!.EggProductionSystemId == SelectedEggProductionSystem?.Id);
        }

        if (SelectedEggProducer != null)
        {
            filteredStockLevels = filteredStockLevels.Where(sl => sl.Lot!.EggProducerCode == SelectedEggProducer.Code);
        }

        if (SelectedLayDate != null)
        {
            // Exact DateTime equality, so a lay date with a time part only matches the same time.
            filteredStockLevels = filteredStockLevels.Where(sl => sl.Lot?.LayDate == SelectedLayDate);
        }

        foreach (var filteredStockLevel in filteredStockLevels)
        {
            // Sets UOM on the stock levels' Product objects by UOMId, so the conversion below can
            // read product.UOM.Factor; First throws if the UOM is missing.
            filteredStockLevel.Product.UOM = uoms.First(u => u.Id == filteredStockLevel.Product.UOMId);
        }

        // Groups by product, then by lot, converting each stock line to the product's UOM before
        // summing: for example 2 at a UOMFactor of 30 into a product UOM with factor 1 gives 60.
        // Lots without a lay date are left out.
        var stockLevelsByProductAndLot = filteredStockLevels
            .Where(sl => sl.Lot != null && sl.Lot!.LayDate != null)
            .GroupBy(sl => sl.Product.Id)
            .Select(productGroup =>
            {
                // The group's first stock level supplies the Product, including the UOM set above.
                var product = productGroup.First().Product;
                return new
                {
                    Product = product,
                    Lots = productGroup.GroupBy(sl => sl.Lot!.Id)
                        .OrderBy(g => g.Key)
                        .Select(lotGroup => new
                        {
                            Lot = lotGroup.First().Lot,
                            TotalQuantity = lotGroup.Sum(sl => sl.Quantity * sl.UOMFactor / product.UOM.Factor)
                        })
                        .ToList()
                };
            })
            .ToList();

        // Egg producer codes attached to laying houses of suppliers; a lot whose producer code is
        // among them is treated as External.
        var supplierFilter = new SupplierFilter
        {
            HasLayingHouses = true
        };
        var suppliers = await _supplierService.GetAllAsync(supplierFilter, new[] { nameof(Supplier.SupplierLayingHouses) });
        var externalEggProducerCodes = suppliers
            .SelectMany(s => s.SupplierLayingHouses ?? new List<SupplierLayingHouse>())
            .Select(slh => slh.EggProducerCode)
            .ToHashSet();

        var items = new List<ProductionStockMapItem>();
        foreach (var stockLevel in stockLevelsByProductAndLot)
        {
            foreach (var lotQuantity in stockLevel.Lots)
            {
                var lot = lotQuantity.Lot;
                var lotType = _lotTypes.First(lt => lt.Id == lot!.LotTypeId);
                var eggProducerTypeCode = default(EggProducerTypeCode);
                Supplier? supplier = null;
                Location? location = null;

                // External lots take their supplier from a matching "RM" document; all other lots
                // are Farm and take the origin location from a matching "GR" document.
                if (externalEggProducerCodes.Contains(lot!.EggProducerCode))
                {
                    eggProducerTypeCode = EggProducerTypeCode.External;

                    var documentType = _documentTypes.First(dt => dt.Code == "RM");
                    // Loads every document of this type with its lines and allocations for each
                    // lot, then keeps those with an allocation for this lot's product and lot Id.
                    var purchaseDocuments = (await _documentService.GetAllAsync(new DocumentFilter { DocumentTypeId = documentType.Id!.Value },
                        new[] { nameof(Document.Supplier), nameof(Document.DocumentLines), $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.DocumentLineAllocations)}" }))
                        .Where(d => d.DocumentLines?.SelectMany(dl => dl.DocumentLineAllocations ?? new List<DocumentLineAllocation>())
                            .Any(dla => dla.ProductId == lot.ProductId && dla.LotId == lot.Id) ?? false)
                        .ToList();

                    // With no matching document the supplier stays null; with several, the first
                    // returned is used.
                    if (purchaseDocuments.Count > 0)
                    {
                        var document = purchaseDocuments.First();
                        supplier = document.Supplier;
                    }
                }
                else
                {
                    eggProducerTypeCode = EggProducerTypeCode.Farm;

                    var documentType = _documentTypes.First(dt => dt.Code == "GR");
                    var productionDocuments = (await _documentService.GetAllAsync(new DocumentFilter { DocumentTypeId = documentType.Id!.Value },
                        new[] { nameof(Document.OriginLocation), nameof(Document.DocumentLines), $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.DocumentLineAllocations)}" }))
                        .Where(d => d.DocumentLines?.SelectMany(dl => dl.DocumentLineAllocations ?? new List<DocumentLineAllocation>())
                            .Any(dla => dla.ProductId == lot.ProductId && dla.LotId == lot.Id) ?? false)
                        .ToList();

                    // With no matching document the location stays null, and SupplierName becomes
                    // empty.
                    if (productionDocuments.Count > 0)
                    {
                        var document = productionDocuments.First();
                        location = document.OriginLocation;
                    }
                }

                var item = new ProductionStockMapItem
                {
                    EggProducerTypeCode = eggProducerTypeCode,
                    Supplier = supplier,
                    Location = location,
                    Product = stockLevel.Product,
                    Lot = lot,
                    Quantity = lotQuantity.TotalQuantity,
                    LayDate = lot.LayDate,
                    UOM = stockLevel.Product.UOM
                };

                items.Add(item);
            }
        }


        // Final order is product name, then producer code, then lay date.
        items = items
            .OrderBy(i => i.Product.Name)
            .ThenBy(i => i.Lot.EggProducerCode)
            .ThenBy(i => i.Lot.LayDate)
            .ToList();

        return items;
    }

    private async Task RefreshItemsAsync()
    {
        // The whole load runs inside the UI-thread call, so Items is cleared and refilled on the
        // thread that owns the bound collection. Only the latest of overlapping refreshes fills
        // the list, and a failure is shown instead of being lost in the unawaited task.
        await _uiThreadHelper.RunOnUIThreadAsync(async () =>
        {
            // Taken inside the UI-thread callback so each refresh gets its own number before
            // awaiting GetItems.
            var version = ++_refreshVersion;
            try
            {
                var items = await GetItems();
                // A newer refresh started while this one was loading, so this result is dropped to
                // avoid overwriting newer rows.
                if (version != _refreshVersion)
                {
                    return;
                }

                Items.Clear();
                foreach (var item in items)
                {
                    Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Shows the exception message in an error dialog; Items keeps its previous
                // contents.
                _messageDialogManager.ShowError($"Erro ao carregar o stock: {ex.Message}", "Erro Interno");
            }
        });
    }

    /// <summary>
    /// Clearing the producer filter triggers a refresh through OnSelectedEggProducerChanged.
    /// </summary>
    [RelayCommand]
    private void EggProducerClear()
    {
        SelectedEggProducer = null;
    }

    [RelayCommand]
    private void EggProducerSearch()
    {
        // The search is scoped to the selected system's Id, or unscoped when no system is
        // selected.
        var eggProducerSearchDialog = new EggProducerSearchDialog(SelectedEggProductionSystem?.Id);
        var dialogResult = eggProducerSearchDialog.ShowDialog();

        // A cancelled dialog or an empty result leaves the current producer filter unchanged.
        if (dialogResult == false || eggProducerSearchDialog.Result == null)
        {
            return;
        }
        SelectedEggProducer = eggProducerSearchDialog.Result;
    }

    [RelayCommand]
    public void Cancel()
    {
        RequestClose?.Invoke(false, null);
    }

    [RelayCommand(CanExecute = nameof(CanConfirm))]
    public void Confirm()
    {
        // Also guards direct calls that bypass CanConfirm.
        if (SelectedItem == null)
        {
            return;
        }
        RequestClose?.Invoke(true, SelectedItem);
    }

    /// <summary>
    /// Confirm is only enabled while a row is selected.
    /// </summary>
    private bool CanConfirm()
    {
        if (SelectedItem == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each filter change starts an unawaited refresh; the version counter settles overlapping
    /// ones.
    /// </summary>
    partial void OnSelectedEggProductionSystemChanged(EggProductionSystem? value)
    {
        RefreshItemsAsync();
    }

    partial void OnSelectedEggProducerChanged(EggProducer? oldValue, EggProducer? newValue)
    {
        RefreshItemsAsync();
    }

    partial void OnSelectedLayDateChanged(DateTime? oldValue, DateTime? newValue)
    {
        RefreshItemsAsync();
    }
}
