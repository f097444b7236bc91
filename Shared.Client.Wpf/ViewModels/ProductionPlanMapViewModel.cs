/*
 * Builds a packaged-egg production plan. It loads confirmed EC orders, subtracts what finished EX
 * documents already delivered against each order line, and groups the remaining demand by delivery
 * date, product and packaging. Current stock covers each group in date order, and the rest becomes
 * the quantity to produce. The constructor resolves services, subscribes to document changes and
 * starts loading. The EC document type and the production systems must be loaded before GetItems
 * yields rows. A change of system, date or a relevant document reruns RefreshDocumentsAsync, which
 * rebuilds Items and its grouped, sorted view on the UI thread.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Shared.Client.Interfaces;
using Shared.Client.Wpf.TerminalDialogs;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.Data.ValueObjects;
using Shared.DI.Infrastructure;
using Shared.Events;
using Shared.Events.Interfaces;
using Shared.Interfaces;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace Shared.Client.Wpf.ViewModels
{
    public partial class ProductionPlanMapViewModel : ObservableObject
    {
        private readonly IDocumentService _documentService;
        private readonly IDocumentTypeService _documentTypeService;
        private readonly IEggProductionSystemService _eggProductionSystemService;
        private readonly IEntityEventStore _entityEventStore;
        private readonly IInventoryService _inventoryService;
        private readonly IMessageDialogManager _messageDialogManager;
        private readonly IUIThreadHelper _uiThreadHelper;

        /// <summary>
        /// Stays null until RefreshDocumentTypes runs; GetItems returns an empty list while it is
        /// null, and the event handler uses its Id to spot EC changes.
        /// </summary>
        private DocumentType _ecDocumentType = null!;
        /// <summary>
        /// Close raises this with false and no document.
        /// </summary>
        public event Action<bool, Document?>? RequestClose;
        public ObservableCollection<ProductionPlanItem> Items { get; } = [];

        public ProductionPlanMapViewModel(EggProductionSystem? defaultEggProductionSystem = null)
        {
            _documentService = ServiceLocator.GetRequiredService<IDocumentService>();
            _documentTypeService = ServiceLocator.GetRequiredService<IDocumentTypeService>();
            _eggProductionSystemService = ServiceLocator.GetRequiredService<IEggProductionSystemService>();
            _entityEventStore = ServiceLocator.GetRequiredService<IEntityEventStore>();
            _inventoryService = ServiceLocator.GetRequiredService<IInventoryService>();
            _messageDialogManager = ServiceLocator.GetRequiredService<IMessageDialogManager>();
            _uiThreadHelper = ServiceLocator.GetRequiredService<IUIThreadHelper>();

            _entityEventStore.RegisterHandler<EntityChangedEvent<Document>>(evt =>
            {
                // Only changes to EC orders and to the EX documents that reduce them affect the
                // plan, so other document changes do not trigger a reload. Before the document
                // types are loaded no EC type is known yet.
                if (evt.Entity.DocumentTypeId == _ecDocumentType?.Id || evt.Entity.DocumentTypeId == DocumentType.EXId)
                {
                    _ = RefreshDocumentsAsync();
                }
            });

            // The generated setter starts a refresh only if the value differs from the current
            // null; any such refresh yields no rows yet, because the EC type is not loaded.
            SelectedEggProductionSystem = defaultEggProductionSystem;

            // Started without awaiting, so the constructor returns before any data is present.
            _ = LoadDataAsync();
        }

        private async Task LoadDataAsync()
        {
            try
            {
                // Types and systems must be loaded first, so GetItems has the EC type and a
                // selected system to filter on.
                await RefreshDataAsync();
                await RefreshDocumentsAsync();
            }
            catch (Exception ex)
            {
                // Any loading failure, including a missing EC type, ends here as an error dialog
                // instead of an unobserved task exception.
                _messageDialogManager.ShowError($"Erro ao carregar o plano de produção: {ex.Message}", "Erro Interno");
            }
        }

        private async Task RefreshDataAsync()
        {
            // The two lookups do not depend on each other, so they run concurrently.
            await Task.WhenAll([RefreshDocumentTypes(), RefreshEggProductionSystems()]);
        }

        private async Task RefreshEggProductionSystems()
        {
            var eggProductionSystems = await _eggProductionSystemService.GetAllAsync();

            // The Id is kept before clearing because the reloaded list holds new instances. With
            // Id 3 selected, the new entity with Id 3 is picked again. If it is gone, the first
            // system is picked instead.
            var selectedEggProductionSystemId = SelectedEggProductionSystem?.Id;
            EggProductionSystems.Clear();
            foreach (var eggProductionSystem in eggProductionSystems)
            {
                EggProductionSystems.Add(eggProductionSystem);
            }
            SelectedEggProductionSystem = selectedEggProductionSystemId == null ? null : EggProductionSystems.FirstOrDefault(eps => eps.Id == selectedEggProductionSystemId);
            // If no systems exist the selection stays null, and GetItems then matches no order
            // line.
            SelectedEggProductionSystem ??= EggProductionSystems.FirstOrDefault();
        }

        private async Task RefreshDocumentTypes()
        {
            var documentTypes = await _documentTypeService.GetAllAsync();

            // First throws when no type has code "EC"; LoadDataAsync reports that error.
            _ecDocumentType = documentTypes.First(t => t.Code == "EC");
        }

        private async Task<List<ProductionPlanItem>> GetItems()
        {
            if (_ecDocumentType == null)
                return new();

            // Navigation paths needed to filter by product type, to group by packaging and to
            // break down by customer.
            string[] includes = ["Customer", "DocumentLines", "DocumentLines.Product", "DocumentLines.Product.ProductType", "DocumentLines.ProductPackaging"];

            // Confirmed orders, with SelectedDate passed as the lower bound for the promised
            // delivery date.
            var ecFilter = new DocumentFilter
            {
                DocumentTypeId = DocumentType.ECId,
                DocumentStatusId = DocumentStatus.ConfirmedId,
                MinPromisedDeliveryDate = SelectedDate,
            };
            var orders = await _documentService.GetAllAsync(ecFilter, includes);

            // Finished EX documents are not date-filtered, so every finished line that points at a
            // fetched order line is counted.
            var exFilter = new DocumentFilter
            {
                DocumentTypeId = DocumentType.EXId,
                DocumentStatusId = DocumentStatus.FinishedId,
            };
            var finishInputs = await _documentService.GetAllAsync(exFilter, includes);

            // Each line is paired with its document so that date and customer stay available after
            // flattening. Only packaged-egg products of the selected system are kept.
            var lineInfos = orders
                .SelectMany(d => (d.DocumentLines ?? new()).Select(dl => new { Doc = d, Line = dl }))
                .Where(x => x.Line.Product != null && x.Line.Product.ProductType != null && x.Line.Product.ProductType.Code == "packagedegg" && x.Line.Product.EggProductionSystemId.HasValue && x.Line.Product.EggProductionSystemId == SelectedEggProductionSystem?.Id)
                .ToList();
            var lineIds = lineInfos.Select(x => x.Line.Id!.Value).ToList();

            var linkedLines = finishInputs
                .SelectMany(d => (d.DocumentLines ?? new()).Select(dl => new { Doc = d, Line = dl }))
                .Where(x => x.Line.OriginDocumentLineId.HasValue && lineIds.Contains(x.Line.OriginDocumentLineId.Value))
                .ToList();

            foreach (var li in lineInfos)
            {
                // The sum of all finished lines pointing at an order line is taken into account.
                var fi = linkedLines.Where(d => d.Line.OriginDocumentLineId == li.Line.Id).ToList();
                if (fi.Count > 0)
                {
                    // Changes the loaded line entity in place. An order line of 100 with linked
                    // finished lines of 30 and 50 is left with 20.
                    li.Line.Quantity -= fi.Sum(d => d.Line.Quantity);
                }
            }
            // Lines that are fully or over-delivered (e.g. 100 - 120 = -20) drop out of the plan.
            lineInfos = lineInfos.Where(x => x.Line.Quantity > 0).ToList();

            // Time of day is stripped, so all orders for one date merge, and a null packaging
            // forms its own group. The group's first line supplies the product and packaging
            // objects.
            var grouped = lineInfos
                .GroupBy(x => new { Date = x.Doc.PromisedDeliveryDate!.Value.Date, ProductId = x.Line.Product!.Id, PackagingId = x.Line.ProductPackaging?.Id })
                .Select(g => new { g.Key.Date, Product = g.First().Line.Product, Packaging = g.First().Line.ProductPackaging, TotalQty = g.Sum(x => x.Line.Quantity) })
                .OrderBy(g => g.Date).ThenBy(g => g.Product.Name).ThenBy(g => g.Packaging?.Name ?? string.Empty)
                .ToList();

            // Used only to collect product ids for the stock query. It is not filtered by
            // remaining quantity, so stock may also be fetched for products whose lines dropped
            // out.
            var orderedProducts = orders
                .SelectMany(d => d.DocumentLines ?? new())
                .Where(dl => dl.Product != null && dl.Product.ProductType != null && dl.Product.ProductType.Code == "packagedegg" && dl.Product.EggProductionSystemId.HasValue && dl.Product.EggProductionSystemId == SelectedEggProductionSystem?.Id)
                .GroupBy(dl => new { dl.Product!.Id, PackagingId = dl.ProductPackaging?.Id })
                .Select(g => new { Product = g.First().Product, Packaging = g.First().ProductPackaging, Quantity = g.Sum(dl => dl.Quantity) })
                .ToList();

            var productIds = orderedProducts.Select(p => p.Product!.Id!.Value).Distinct().ToList();

            var stockLines = await _inventoryService.GetCurrentStockForProductsAndPackagingsAsync(productIds);
            // ToDictionary throws if the inventory returns two rows for the same product and
            // packaging pair.
            var stockSpare = stockLines.ToDictionary(x => (x.ProductId, x.ProductPackagingId), x => x.Quantity);

            var result = new List<ProductionPlanItem>();
            // Groups arrive in date order, and the spare stock is reduced as it is used, so
            // earlier dates draw on it first. With stock 50, day one needs 30: 30 from stock, 0 to
            // produce, 20 left. Day two needs 40: 20 from stock, 20 to produce.
            foreach (var g in grouped)
            {
                var key = (g.Product.Id!.Value, g.Packaging?.Id);
                // A pair with no stock row counts as 0, so the whole quantity goes to production.
                var stock = stockSpare.TryGetValue(key, out var v) ? v : 0m;
                var fromStock = Math.Min(stock, g.TotalQty);
                var toProduce = g.TotalQty - fromStock;
                stockSpare[key] = stock - fromStock;

                // Splits the group's remaining quantity by customer. Orders without a customer
                // share one entry under a placeholder name.
                var breakdown = lineInfos
                    .Where(x => x.Doc.PromisedDeliveryDate!.Value.Date == g.Date && x.Line.Product!.Id == g.Product.Id && x.Line.ProductPackaging?.Id == g.Packaging?.Id)
                    .GroupBy(x => new { CustomerId = x.Doc.Customer?.Id, CustomerName = x.Doc.Customer?.Name ?? "(Unknown customer)" })
                    .Select(cg => new CustomerQuantity
                    {
                        CustomerId = cg.Key.CustomerId,
                        CustomerName = cg.Key.CustomerName,
                        Quantity = cg.Sum(xx => xx.Line.Quantity),
                    })
                    .OrderBy(c => c.CustomerName)
                    .ToList();

                result.Add(new ProductionPlanItem
                {
                    PromisedDeliveryDate = g.Date,
                    Product = g.Product,
                    ProductPackaging = g.Packaging!,
                    OrderedQuantity = g.TotalQty,
                    QuantityInStock = stock,
                    QuantityToProduce = toProduce,
                    CustomerBreakdown = breakdown,
                });
            }

            return result;
        }

        private async Task RefreshDocumentsAsync()
        {
            var items = await GetItems();

            // Items and its default view are changed through the helper on the UI thread, since
            // WPF-bound collections must not be changed from other threads.
            _uiThreadHelper.RunOnUIThread(() =>
            {
                Items.Clear();
                foreach (var item in items)
                {
                    Items.Add(item);
                }

                // The default view is what controls bound to Items display. DeferRefresh applies
                // the cleared and re-added group and sort settings in one refresh when disposed.
                var view = CollectionViewSource.GetDefaultView(Items);
                using (view.DeferRefresh())
                {
                    view.GroupDescriptions.Clear();
                    view.SortDescriptions.Clear();
                    view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ProductionPlanItem.PromisedDeliveryDate)));
                    view.SortDescriptions.Add(new SortDescription(nameof(ProductionPlanItem.PromisedDeliveryDate), ListSortDirection.Ascending));
                    view.SortDescriptions.Add(new SortDescription(nameof(ProductionPlanItem.ProductName), ListSortDirection.Ascending));
                }
            });
        }

        public partial class ProductionPlanItem : ObservableObject
        {
            public required DateTime PromisedDeliveryDate { get; init; }
            public required Product Product { get; init; }
            public string ProductName => Product.Name;
            public required ProductPackaging ProductPackaging { get; init; }
            public required decimal OrderedQuantity { get; init; }
            /// <summary>
            /// Stock still unallocated when this row was computed, which is not necessarily the
            /// total on hand.
            /// </summary>
            public required decimal QuantityInStock { get; init; }
            public required decimal QuantityToProduce { get; init; }
            public IReadOnlyList<CustomerQuantity> CustomerBreakdown { get; init; } = [];
            /// <summary>
            /// A per-row observable flag, so the UI can expand a single row to show its customer
            /// breakdown.
            /// </summary>
            [ObservableProperty]
            private bool isExpanded;
        }

        /// <summary>
        /// One customer's remaining quantity within a plan row. CustomerId is null when the order
        /// has no customer.
        /// </summary>
        public sealed class CustomerQuantity
        {
            public Guid? CustomerId { get; init; }
            public required string CustomerName { get; init; }
            public required decimal Quantity { get; init; }
        }

        [ObservableProperty]
        public ObservableCollection<EggProductionSystem> eggProductionSystems = [];

        [ObservableProperty]
        public EggProductionSystem? selectedEggProductionSystem;

        /// <summary>
        /// Reruns the plan for the new system. This also fires during RefreshEggProductionSystems
        /// when the re-selected instance differs from the old one.
        /// </summary>
        partial void OnSelectedEggProductionSystemChanged(EggProductionSystem? value)
        {
            _ = RefreshDocumentsAsync();
        }

        [ObservableProperty]
        public DateTime selectedDate = DateTime.Today;

        /// <summary>
        /// A new date changes the order filter's lower bound, so the plan is rebuilt.
        /// </summary>
        partial void OnSelectedDateChanged(DateTime oldValue, DateTime newValue)
        {
            _ = RefreshDocumentsAsync();
        }

        [ObservableProperty]
        public bool? selectAllState = null;

        partial void OnSelectAllStateChanged(bool? oldValue, bool? newValue)
        {
        }

        [RelayCommand]
        protected void ShowStockDetails(ProductionPlanItem item)
        {
            // Opens a modal detail dialog for the row's product. ShowDialog blocks until the
            // dialog closes.
            var window = new ProductionPlanMapDetailDialog(new ProductionPlanMapDetailViewModel(item.Product));
            window.ShowDialog();
        }

        [RelayCommand]
        public void Close()
        {
            // Does nothing when no listener is subscribed.
            RequestClose?.Invoke(false, null);
        }
    }
}
