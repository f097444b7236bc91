/*
 * Drives one egg grader terminal's production run screen: it loads the terminal and its grader,
 * finds or creates the grader's unfinished run, and exposes the run's products (production
 * orders), supplies and replenishments to WPF bindings. Every command edits the in-memory
 * ProductionRunModel and then persists the whole run through Save, which funnels into SaveEntity
 * under a single semaphore. Entity events from the store trigger reloads of the run, the grader
 * products or the debounced replenishment list, always marshalled to the UI thread before bound
 * collections change. Lookup lists of statuses, states and document types are cached once at
 * startup and are later searched by code string, so they must be loaded before any command runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using CloneExtensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Shared.Client.Enums;
using Shared.Client.Interfaces;
using Shared.Client.Managers;
using Shared.Client.Services;
using Shared.Client.ViewModels;
using Shared.Client.Wpf.TerminalDialogs;
using Shared.Common.Dtos;
using Shared.Common.Models;
using Shared.Common.Services;
using Shared.Data.Entities;
using Shared.Data.Enums;
using Shared.Data.Exceptions;
using Shared.Data.Util;
using Shared.Events.Interfaces;
using Shared.Interfaces;
using Shared.Services;
using Shared.Util;
using Shared.Wpf.GroupDescriptions;
using Data.Entities.Enums;
using Shared.Data.Filters;
using Shared.Data.Models;
using Shared.Events;
using ThrottleDebounce;

namespace Shared.Client.Wpf.ViewModels;

public partial class ProductionRunViewModel : ViewModelBase
{
    /// <summary>
    /// Services are injected once and held for the view model's lifetime; all persistence and
    /// lookups go through them.
    /// </summary>
    private readonly IDocumentService _documentService;
    private readonly IDocumentStatusService _documentStatusService;
    private readonly IDocumentTypeService _documentTypeService;
    private readonly DocumentPrintingService _documentPrintingService;
    private readonly IEggGraderService _eggGraderService;
    private readonly IEggGraderProductService _eggGraderProductService;
    private readonly IEggProductionSystemService _eggProductionSystemService;
    private readonly IInventoryService _inventoryService;
    private readonly ILogger<ProductionRunViewModel> _logger;
    private readonly ILotService _lotService;
    private readonly ILotSequenceCounterService _lotSequenceCounterService;
    private readonly ILocationService _locationService;
    private readonly IMessageDialogManager _messageDialogManager;
    private readonly ProductionReplenishmentService _productionReplenishmentService;
    private readonly IProductionBatchService _productionBatchService;
    private readonly IProductionRunService _productionRunService;
    private readonly IProductionRunStatusService _productionRunStatusService;
    private readonly IProductionRunSupplyStatusService _productionRunSupplyStatusService;
    private readonly IProductionStateService _productionStateService;
    private readonly ISeriesService _seriesService;
    private readonly StockMovementHelperService _stockMovementHelperService;
    private readonly ITerminalService _terminalService;
    private readonly ITradeLotService _tradeLotService;
    private readonly IUIThreadHelper _uiThreadHelper;
    private readonly SessionManager _sessionManager;
    private readonly IEntityEventStore _entityEventStore;

    /// <summary>
    /// Replaced wholesale by SetupProductionRunModelAsync on every load, which is why the dependent
    /// command state and IsTradeLotEnabled are notified from the setter as well as from
    /// ProductionRunModel_PropertyChanged.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ShowEggGraderSettingsCommand))]
    [NotifyPropertyChangedFor(nameof(IsTradeLotEnabled))]
    private ProductionRunModel productionRunModel = new();

    [ObservableProperty]
    private ObservableCollection<EggGraderProduct> eggGraderProducts = new();

    [ObservableProperty]
    private ObservableCollection<EggProductionSystem> eggProductionSystems = new();

    /// <summary>
    /// Both replenishment commands read SelectedReplenishment.Parent.IsRequired, so they must be
    /// re-evaluated whenever the selection changes.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AddReplenishmentCommand), nameof(ReturnReplenishmentCommand))]
    public ProductionReplenishmentLineModel? selectedReplenishment;
    /// <summary>
    /// Flat list of replenishment lines rebuilt by RefreshReplenishments; ReplenishmentsView groups
    /// these lines back under their parent replenishment.
    /// </summary>
    [ObservableProperty]
    public ObservableCollection<ProductionReplenishmentLineModel> replenishments = new();
    /// <summary>
    /// Debounced wrapper around RefreshReplenishments, created in the constructor with a 200 ms
    /// window so that bursts of document events collapse into one recalculation.
    /// </summary>
    private readonly RateLimitedFunc<Task> _refreshReplenishmentsDebounced;

    [ObservableProperty]
    private ListCollectionView? replenishmentsView;

    /// <summary>
    /// Each listed command's CanExecute inspects this product's state or lanes, so changing the
    /// selection must re-query them.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(
        nameof(RemoveProductionCommand),
        nameof(StartProductionCommand),
        nameof(StopProductionCommand),
        nameof(ShowProductionStatsCommand),
        nameof(PrintPackagingLabelCommand)
    )]
    private ProductionRunProductModel? selectedProductionRunProduct;

    /// <summary>
    /// The supply commands depend on the selected supply's status and its position in
    /// ProductionRunSuppliesView.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(
        nameof(RemoveSupplyCommand),
        nameof(MoveUpSupplyCommand),
        nameof(MoveDownSupplyCommand),
        nameof(ActivateSupplyCommand)
    )]
    private ProductionRunSupplyModel? selectedProductionRunSupply;

    /// <summary>
    /// Derived only from the run status code by RefreshIsRunning; the start/stop button
    /// visibilities and IsStopped are computed from it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StartButtonVisibility), nameof(StopButtonVisibility), nameof(IsStopped))]
    private bool isRunning = false;

    [ObservableProperty]
    private ListCollectionView? productionRunSuppliesView;

    [ObservableProperty]
    private ListCollectionView? productionRunProductsView;

    public bool IsStopped => !IsRunning;
    public Visibility StartButtonVisibility => IsRunning ? Visibility.Collapsed : Visibility.Visible;
    public Visibility StopButtonVisibility => IsRunning ? Visibility.Visible : Visibility.Collapsed;

    /// <summary>
    /// Becomes true once the run has an egg production system; ProductionRunModel_PropertyChanged
    /// raises the notification when that property changes on the model.
    /// </summary>
    public bool IsTradeLotEnabled => ProductionRunModel.EggProductionSystem is not null;

    /// <summary>
    /// One-slot semaphore so at most one save of the run is in flight; overlapping commands queue
    /// in SaveEntity instead of writing concurrently.
    /// </summary>
    private readonly SemaphoreSlim _saveGate = new(1, 1);
    /// <summary>
    /// Lookup caches filled by LoadDataAsync and searched with First by code; a First on a code
    /// that is not in the list throws InvalidOperationException.
    /// </summary>
    private List<DocumentStatus> _documentStatuses = [];
    private List<DocumentType> _documentTypes = [];
    private List<ProductionState> _productionStates = [];
    private List<ProductionRunStatus> _productionRunStatuses = [];
    private List<ProductionRunSupplyStatus> _productionRunSupplyStatuses = [];

    /// <summary>
    /// Terminal context set by RefreshTerminal; _eggGrader and _terminal must be set before a run
    /// is looked up or created.
    /// </summary>
    private Terminal _terminal;
    private Location _terminalBuilding;
    private Series _terminalSeries;
    private EggGrader _eggGrader;
    private EggGraderModel _eggGraderModel;

    [ObservableProperty]
    private string mobaRunningStateText = "Estado: Sem informação";
    [ObservableProperty]
    private Brush mobaRunningStateColor = Brushes.LightGray;

    /// <summary>
    /// Besides storing dependencies, the constructor builds the grouped replenishment view and
    /// registers entity event handlers; the handlers may fire on non-UI threads.
    /// </summary>
    public ProductionRunViewModel(
        IDocumentService documentService,
        IDocumentStatusService documentStatusService,
        IDocumentTypeService documentTypeService,
        DocumentPrintingService documentPrintingService,
        IEggGraderService eggGraderService,
        IEggGraderProductService eggGraderProductService,
        IEggProductionSystemService eggProductionSystemService,
        IInventoryService inventoryService,
        ILogger<ProductionRunViewModel> logger,
        ILotService lotService,
        ILotSequenceCounterService lotSequenceCounterService,
        ILocationService locationService,
        IMessageDialogManager messageDialogManager,
        ProductionReplenishmentService productionReplenishmentService,
        IProductionBatchService productionBatchService,
        IProductionRunService productionRunService,
        IProductionRunStatusService productionRunStatusService,
        IProductionRunSupplyStatusService productionRunSupplyStatusService,
        IProductionStateService productionStateService,
        ISeriesService seriesService,
        StockMovementHelperService stockMovementHelperService,
        ITerminalService terminalService,
        ITradeLotService tradeLotService,
        IEntityEventStore entityEventStore,
        SessionManager sessionManager,
        IUIThreadHelper uiThreadHelper
    )
    {
        _documentService = documentService;
        _documentStatusService = documentStatusService;
        _documentTypeService = documentTypeService;
        _documentPrintingService = documentPrintingService;
        _eggGraderService = eggGraderService;
        _eggGraderProductService = eggGraderProductService;
        _eggProductionSystemService = eggProductionSystemService;
        _inventoryService = inventoryService;
        _logger = logger;
        _lotService = lotService;
        _lotSequenceCounterService = lotSequenceCounterService;
        _locationService = locationService;
        _messageDialogManager = messageDialogManager;
        _productionReplenishmentService = productionReplenishmentService;
        _productionBatchService = productionBatchService;
        _productionRunService = productionRunService;
        _productionRunStatusService = productionRunStatusService;
        _productionRunSupplyStatusService = productionRunSupplyStatusService;
        _productionStateService = productionStateService;
        _seriesService = seriesService;
        _stockMovementHelperService = stockMovementHelperService;
        _terminalService = terminalService;
        _tradeLotService = tradeLotService;
        _entityEventStore = entityEventStore;
        _sessionManager = sessionManager;
        _uiThreadHelper = uiThreadHelper;

        // Replenishment lines are grouped first by whether their parent is required and then by
        // the parent itself, so required items and optional returns appear as separate sections.
        ReplenishmentsView = new ListCollectionView(Replenishments);
        ReplenishmentsView.GroupDescriptions.Add(new PropertyGroupDescription("Parent.IsRequired"));
        ReplenishmentsView.GroupDescriptions.Add(new PropertyGroupDescription("Parent"));

        // Document creation or update can change stock at the origin location, so replenishments
        // are recalculated; the task is discarded because handlers are synchronous.
        _entityEventStore.RegisterHandler<EntityCreatedEvent<Document>>(evt => { _ = RefreshReplenishmentsDebounced(); });
        _entityEventStore.RegisterHandler<EntityUpdatedEvent<Document>>(evt => { _ = RefreshReplenishmentsDebounced(); });
        _entityEventStore.RegisterHandler<EntityUpdatedEvent<EggGraderProduct>>(evt => { _ = RefreshEggGraderProducts(); });
        // Only updates to the run currently shown trigger a reload; the reload runs on the UI
        // thread because it replaces bound views and collections.
        _entityEventStore.RegisterHandler<EntityUpdatedEvent<ProductionRun>>(evt =>
        {
            if (ProductionRunModel is not null && evt.Entity.Id == ProductionRunModel.Id)
            {
                _uiThreadHelper.RunOnUIThread(() => LoadProductionRunAsync(evt.Entity.Id!.Value));
            }
        });

        // The debouncer is built from RefreshReplenishments with a 200 ms delay; several calls
        // inside that window result in a single execution after the last one.
        _refreshReplenishmentsDebounced = Debouncer.Debounce(
            RefreshReplenishments,
            TimeSpan.FromMilliseconds(200)
        );
    }

    /// <summary>
    /// Startup errors are logged and shown in a dialog rather than propagated, leaving the view
    /// model partly loaded.
    /// </summary>
    protected override async Task InitializeAsync()
    {
        try
        {
            await LoadDataAsync();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Erro ao inicializar ProductionRunViewModel");
            _messageDialogManager.Show($"Erro ao inicializar: {ex.Message}", "Erro Interno", icon: MessageDialogIcon.Error);
        }
    }

    /// <summary>
    /// The run status code here is "in_progress", while product states use "inProgress"; the two
    /// come from different lookup tables.
    /// </summary>
    private void RefreshIsRunning()
    {
        IsRunning = ProductionRunModel?.ProductionRunStatus?.Code == "in_progress";
    }

    /// <summary>
    /// Order matters: the lookups come first because PrepareNewProductionRunAsync and
    /// FinishingAndStartNewAsync pick statuses by code, and RefreshTerminal must set _eggGrader
    /// before the unfinished run is searched. Grader products are refreshed last because they read
    /// ProductionRunModel.EggGrader, which only exists once a run is loaded.
    /// </summary>
    private async Task LoadDataAsync()
    {
        _documentStatuses = await _documentStatusService.GetAllAsync();
        _documentTypes = await _documentTypeService.GetAllAsync();
        _productionStates = await _productionStateService.GetAllAsync();
        _productionRunStatuses = await _productionRunStatusService.GetAllAsync();
        _productionRunSupplyStatuses = await _productionRunSupplyStatusService.GetAllAsync();

        await RefreshTerminal();
        await RefreshData();

        // At most one unfinished run is expected per grader; when none exists a fresh draft run is
        // created for today.
        var unfinishedProductionRun = await _productionRunService.FindUnfinishedByEggGraderIdAsync(
            _eggGrader.Id!.Value
        );
        if (unfinishedProductionRun is null)
        {
            await PrepareNewProductionRunAsync();
        }
        else
        {
            await LoadProductionRunAsync(unfinishedProductionRun.Id!.Value);
            // A run left unfinished from an earlier calendar day is loaded, closed as finished and
            // replaced by a new run for today, so a terminal never keeps producing under a past
            // run date.
            if (unfinishedProductionRun.Date.Date < DateTime.Today)
            {
                await FinishingAndStartNewAsync();
            }
        }

        await RefreshEggGraderProducts();
    }

    /// <summary>
    /// Supplies flagged IsNext are moved from the run being finished into the new run: they are
    /// removed from the old model before it is saved as "finished", then passed as entities to
    /// PrepareNewProductionRunAsync, which clears their IsNext flag so they become the new run's
    /// current supplies.
    /// </summary>
    private async Task FinishingAndStartNewAsync()
    {
        if (ProductionRunModel is null)
        {
            return;
        }

        var nextSupplies = ProductionRunModel.ProductionRunSupplies
            .Where(prs => prs.IsNext)
            .ToList();

        foreach (var nx in nextSupplies)
        {
            ProductionRunModel.ProductionRunSupplies.Remove(nx);
        }

        // Throws if no "finished" status is in the cached lookup list.
        ProductionRunModel.ProductionRunStatus = _productionRunStatuses
            .First(ps => ps.Code == "finished");

        await Save();
        await PrepareNewProductionRunAsync(
            [.. nextSupplies.Select(sm => sm.GetEntity())]
        );
    }

    /// <summary>
    /// Builds a draft run for today whose origin and destination come from the terminal's component
    /// and finished-product locations, with exactly one initial production batch. After saving, it
    /// reloads the run by its new Id so the model is built from the stored entity with its includes
    /// rather than from this local object.
    /// </summary>
    private async Task PrepareNewProductionRunAsync(List<ProductionRunSupply>? supplies = null)
    {
        supplies ??= [];

        var productionRun = new ProductionRun
        {
            Date = DateTime.Today,
            StartDateTime = DateTime.Now,
            EggGrader = _eggGrader,
            PackingCenterLocation = _eggGrader.PackingCenterLocation,
            ProductionRunStatus = _productionRunStatuses
                .First(ps => ps.Code == "draft"),
            OriginLocation = _terminal.ComponentLocation,
            DestinationLocation = _terminal.FinishedProductLocation,
            ProductionRunSupplies = supplies,
            ProductionBatches = [],
        };

        // The sequence number is drawn per production date; it feeds both LotSequenceNumber and
        // the batch code, so they stay consistent.
        var sequenceNumber = await GetNextSequenceNumber(productionRun.Date);
        var productionBatch = new ProductionBatch
        {
            ProductionDate = productionRun.Date,
            StartDateTime = DateTime.Now,
            EndDateTime = null,
            BatchCode = GenerateProductionLotCode(productionRun.Date, productionRun.PackingCenterLocation, sequenceNumber),
            PackingCenterLocation = productionRun.PackingCenterLocation,
            LotSequenceNumber = sequenceNumber,
        };
        productionRun.ProductionBatches.Add(productionBatch);

        // Carried-over supplies lose their IsNext flag here, so in the new run they sort and
        // behave as the current supply group.
        foreach (var prs in productionRun.ProductionRunSupplies)
        {
            prs.IsNext = false;
        }

        productionRun = await SaveEntity(productionRun);
        await LoadProductionRunAsync(productionRun.Id!.Value);
    }

    /// <summary>
    /// Fetches with ProductionRunUtil.Includes so the model receives its related entities; a
    /// missing run throws ProductionRunNotFoundException instead of leaving the old model in place.
    /// </summary>
    private async Task LoadProductionRunAsync(Guid productionRunId)
    {
        var productionRun = await _productionRunService.FindByIdAsync(productionRunId, ProductionRunUtil.Includes);
        if (productionRun is null)
        {
            throw new ProductionRunNotFoundException();
        }

        await SetupProductionRunModelAsync(productionRun);
    }

    /// <summary>
    /// Replaces the model and rebuilds both collection views around the new model's collections,
    /// since views bound to the old collections would no longer reflect the current run.
    /// </summary>
    private async Task SetupProductionRunModelAsync(ProductionRun productionRun)
    {
        // Product and supply change handlers are detached from the previous model so edits to it
        // no longer drive this view model's commands.
        if (ProductionRunModel is not null)
        {
            ProductionRunModel.ProductionRunProductPropertyChanged -= ProductionRunModel_ProductionRunProductPropertyChanged;
            ProductionRunModel.ProductionRunSupplyPropertyChanged -= ProductionRunModel_ProductionRunSupplyPropertyChanged;
        }

        ProductionRunModel = new ProductionRunModel(productionRun);

        ProductionRunProductsView = new ListCollectionView(ProductionRunModel.ProductionRunProducts);
        // Products sort by StateSortOrder then newest StartDate, both descending, so ordering
        // follows state first and recency second.
        ProductionRunProductsView.SortDescriptions.Add(new SortDescription("StateSortOrder", ListSortDirection.Descending));
        ProductionRunProductsView.SortDescriptions.Add(new SortDescription("StartDate", ListSortDirection.Descending));

        ProductionRunSuppliesView = new ListCollectionView(ProductionRunModel.ProductionRunSupplies);
        // IsNext ascending puts current supplies (false) before next-system supplies (true);
        // within each, SortOrder decides the queue. GetItemAt(0) elsewhere relies on this to read
        // the first current supply.
        ProductionRunSuppliesView.SortDescriptions.Add(new SortDescription("IsNext", ListSortDirection.Ascending));
        ProductionRunSuppliesView.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
        ProductionRunSuppliesView.GroupDescriptions.Add(new PropertyGroupDescription("IsNext"));
        // The second grouping level groups supplies by status entity, keyed by its Id so that
        // separate instances of the same status fall into one group.
        ProductionRunSuppliesView.GroupDescriptions.Add(new EntityByKeyGroupDescription<ProductionRunSupplyModel, ProductionRunSupplyStatus, Guid?>(item => item.ProductionRunSupplyStatus!, item => item.Id!));

        ProductionRunModel.PropertyChanged += ProductionRunModel_PropertyChanged;
        ProductionRunModel.ProductionRunProductPropertyChanged += ProductionRunModel_ProductionRunProductPropertyChanged;
        ProductionRunModel.ProductionRunSupplyPropertyChanged += ProductionRunModel_ProductionRunSupplyPropertyChanged;

        // Run status and replenishments both depend on the newly loaded run, so they are
        // recomputed after each load.
        RefreshIsRunning();

        await RefreshReplenishmentsDebounced();
    }

    /// <summary>
    /// Forwards model changes to bindings that cannot observe the model directly: grader changes
    /// affect the settings command, production system changes affect trade lot availability, and
    /// status changes recompute IsRunning.
    /// </summary>
    private void ProductionRunModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(ProductionRunModel.EggGrader):
                ShowEggGraderSettingsCommand.NotifyCanExecuteChanged();
                break;
            case nameof(ProductionRunModel.EggProductionSystem):
                OnPropertyChanged(nameof(IsTradeLotEnabled));
                break;
            case nameof(ProductionRunModel.ProductionRunStatus):
                RefreshIsRunning();
                break;
        }
    }

    /// <summary>
    /// Only a change on the selected product matters because all these commands read
    /// SelectedProductionRunProduct; the view refresh re-sorts rows after a state or start date
    /// change.
    /// </summary>
    private void ProductionRunModel_ProductionRunProductPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not ProductionRunProductModel prp)
        {
            return;
        }

        if (prp != SelectedProductionRunProduct)
        {
            return;
        }

        RemoveProductionCommand.NotifyCanExecuteChanged();
        StartProductionCommand.NotifyCanExecuteChanged();
        StopProductionCommand.NotifyCanExecuteChanged();
        ShowProductionStatsCommand.NotifyCanExecuteChanged();
        PrintPackagingLabelCommand.NotifyCanExecuteChanged();

        ProductionRunProductsView?.Refresh();
    }

    /// <summary>
    /// Supply command availability depends on the selected supply's status, so only changes on that
    /// supply re-query the commands.
    /// </summary>
    private void ProductionRunModel_ProductionRunSupplyPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not ProductionRunSupplyModel prs)
        {
            return;
        }

        if (prs != SelectedProductionRunSupply)
        {
            return;
        }

        RemoveSupplyCommand.NotifyCanExecuteChanged();
        MoveUpSupplyCommand.NotifyCanExecuteChanged();
        MoveDownSupplyCommand.NotifyCanExecuteChanged();
        ActivateSupplyCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Lot sequence numbers come from the counter service per production date; the two null
    /// arguments are passed unchanged.
    /// </summary>
    protected async Task<int> GetNextSequenceNumber(DateTime productionDate)
    {
        return await _lotSequenceCounterService.GetNextSequenceNumberAsync(null, null, productionDate);
    }

    /// <summary>
    /// The date is formatted with the invariant culture as eight digits year-month-day, so sequence
    /// 7 gives "LP-" followed by those eight digits, "-7"; the sequence is not zero-padded.
    /// </summary>
    protected string GenerateProductionLotCode(DateTime productionDate, Location packingCenterLocation, int sequence)
    {
        var datePart = productionDate.ToString(@"yyyyMMdd", CultureInfo.InvariantCulture);
        return $"LP-{datePart}-{sequence}";
    }

    /// <summary>
    /// Requires a terminal on the session and throws otherwise; the includes load the series,
    /// locations and grader with its packing center in one query so later code can read them
    /// without further lookups.
    /// </summary>
    protected async Task RefreshTerminal()
    {
        if (!_sessionManager.TerminalId.HasValue)
        {
            throw new InvalidOperationException("Sessão sem terminal");
        }

        var includes = new string[]
        {
            $"{nameof(Terminal.Series)}",
            $"{nameof(Terminal.Location)}",
            $"{nameof(Terminal.ComponentLocation)}",
            $"{nameof(Terminal.FinishedProductLocation)}",
            $"{nameof(Terminal.EggGrader)}",
            $"{nameof(Terminal.EggGrader)}.{nameof(EggGrader.PackingCenterLocation)}",
        };

        // Missing terminal or grader aborts loading with an exception that InitializeAsync catches
        // and shows.
        _terminal = await _terminalService.FindByIdAsync(_sessionManager.TerminalId.Value, includes)
                    ?? throw new Exception("Terminal não encontrado");

        _eggGrader = _terminal.EggGrader ?? throw new Exception("Terminal sem classificadora definida");
        _eggGraderModel = new EggGraderModel(_eggGrader);

        _terminalSeries = await _seriesService.FindByIdAsync(_terminal.SeriesId!.Value);

        // The building is the terminal's location, or that location's parent when it has one; only
        // one level is climbed.
        _terminalBuilding = await _locationService.FindByIdAsync(_terminal.LocationId!.Value);
        if (_terminalBuilding.ParentId.HasValue)
        {
            _terminalBuilding = await _locationService.FindByIdAsync(_terminalBuilding.ParentId.Value);
        }
    }

    /// <summary>
    /// Runs the reference data refreshes together; currently only the production systems are
    /// loaded.
    /// </summary>
    protected async Task RefreshData()
    {
        await Task.WhenAll(
            RefreshEggProductionSystems()
        );
    }

    /// <summary>
    /// With no grader on the run the list is cleared rather than left stale; the service call
    /// happens off the UI thread and only the collection update is marshalled.
    /// </summary>
    protected async Task RefreshEggGraderProducts()
    {
        var eggGraderProducts = new List<EggGraderProduct>();
        
        if (ProductionRunModel.EggGrader is not null)
        {
            eggGraderProducts = await _eggGraderProductService.GetByEggGraderIdAsync(ProductionRunModel.EggGrader.Id!.Value);
        }

        _uiThreadHelper.RunOnUIThread(() =>
        {
            EggGraderProducts.Clear();
            foreach (var item in eggGraderProducts)
            {
                EggGraderProducts.Add(item);
            }
        });
    }

    /// <summary>
    /// Fetches all production systems and swaps the bound collection's contents on the UI thread so
    /// bindings see Clear and Add notifications.
    /// </summary>
    protected async Task RefreshEggProductionSystems()
    {
        var eggProductionSystems = await _eggProductionSystemService.GetAllAsync();

        _uiThreadHelper.RunOnUIThread(() =>
        {
            EggProductionSystems.Clear();
            foreach (var item in eggProductionSystems)
            {
                EggProductionSystems.Add(item);
            }
        });
    }

    [RelayCommand]
    public async Task ShowProductionPlanMap()
    {
        // Uses the current supply group's system, which may be null with no supplies;
        // GetEggProductionSystem throws when current supplies span more than one system.
        var vm = new ProductionPlanMapViewModel(GetEggProductionSystem(false));
        var dialog = new ProductionPlanMapDialog(vm);
        dialog.ShowDialog();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Opens the grader settings dialog only for a grader that already has an Id; the guard
    /// duplicates CanShowEggGraderSettings so a direct call also stays safe from a null Id.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanShowEggGraderSettings))]
    public async Task ShowEggGraderSettings()
    {
        if (ProductionRunModel.EggGrader is null || !ProductionRunModel.EggGrader.Id.HasValue)
        {
            return;
        }

        var dialog = new EggGraderSettingsDialog(ProductionRunModel.EggGrader.Id.Value);
        dialog.ShowDialog();
        await Task.CompletedTask;
    }

    protected bool CanShowEggGraderSettings()
    {
        if (ProductionRunModel.EggGrader is null)
        {
            return false;
        }

        if (!ProductionRunModel.EggGrader.Id.HasValue)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The null-coalescing covers an Invoke that returns no task, so callers can always await this
    /// method.
    /// </summary>
    private async Task RefreshReplenishmentsDebounced()
    {
        await (_refreshReplenishmentsDebounced.Invoke() ?? Task.CompletedTask);
    }

    /// <summary>
    /// Calculates replenishments for the whole current run and flattens them into lines. A
    /// replenishment with no lines still gets one placeholder line carrying only Parent, so it
    /// appears as a group in ReplenishmentsView; for example two replenishments with zero and three
    /// lines yield four rows.
    /// </summary>
    private async Task RefreshReplenishments()
    {
        var replenishments = await _productionReplenishmentService.CalculateReplenishmentsAsync(ProductionRunModel);

        _uiThreadHelper.RunOnUIThread(() =>
        {
            Replenishments.Clear();
            foreach (var replenishment in replenishments)
            {
                if (replenishment.Lines.Count == 0)
                {
                    var rl = new ProductionReplenishmentLineModel
                    {
                        Parent = replenishment,
                    };
                    Replenishments.Add(rl);
                }
                else
                {
                    foreach (var rl in replenishment.Lines)
                    {
                        Replenishments.Add(rl);
                    }
                }
            }

            // The explicit refresh re-applies the grouping after the collection has been rebuilt.
            ReplenishmentsView!.Refresh();
        });
    }

    /// <summary>
    /// The dialog returns a new production line; it is added to the model before the optional start
    /// so StartProductionAsync can compare lanes against the other products, and the run is saved
    /// either way.
    /// </summary>
    [RelayCommand]
    public async Task AddProduction()
    {
        try
        {
            if (ProductionRunModel.EggGrader is null)
            {
                return;
            }

            var productionRunProduct = ShowProductionProductDetailDialog();
            if (productionRunProduct is null)
            {
                return;
            }

            var productionRunProductModel = new ProductionRunProductModel(productionRunProduct);

            ProductionRunModel.ProductionRunProducts.Add(productionRunProductModel);

            // When the user chose to start immediately, the state is first reset to "pending"; if
            // StartProductionAsync returns early for lack of a batch or supply, the product is
            // saved as pending rather than in progress.
            if (productionRunProductModel.ProductionState!.Code == "inProgress")
            {
                // The start sets the product in progress only when it really starts.
                productionRunProductModel.ProductionState = _productionStates.First(ps => ps.Code == "pending");
                await StartProductionAsync(productionRunProductModel);
            }

            await Save();
            await RefreshReplenishmentsDebounced();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Erro ao adicionar produção");
            _messageDialogManager.ShowError($"Erro: {ex.Message}", "Erro Interno");
        }
    }

    /// <summary>
    /// Removes the selected product from the run and saves; replenishment needs are recalculated
    /// because the run's requirements changed.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanRemoveProduction))]
    private async Task RemoveProduction()
    {
        if (SelectedProductionRunProduct is null)
        {
            return;
        }

        ProductionRunModel.ProductionRunProducts.Remove(SelectedProductionRunProduct);

        await Save();
        await RefreshReplenishmentsDebounced();
    }

    /// <summary>
    /// A product with no state can be removed; otherwise only "pending", "stopped" or "ready"
    /// products qualify, so anything in progress or finished stays.
    /// </summary>
    private bool CanRemoveProduction()
    {
        if (SelectedProductionRunProduct is null)
        {
            return false;
        }

        if (SelectedProductionRunProduct.ProductionState != null)
        {
            var canRemoveProduction = new List<string>
            {
                "pending",
                "stopped",
                "ready"
            };
            if (!canRemoveProduction.Contains(SelectedProductionRunProduct.ProductionState.Code))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Starting requires an open production batch and enough supply for this product as judged by
    /// the replenishment service; both failures show a message and leave the product's state
    /// untouched.
    /// </summary>
    private async Task StartProductionAsync(ProductionRunProductModel productionRunProductModel)
    {
        var productionBatchModel = ProductionRunModel.CurrentProductionBatch;
        if (productionBatchModel is null)
        {
            _messageDialogManager.Show("Nenhum lote de produção ativo", "Erro", icon: MessageDialogIcon.Error);
            return;
        }

        var canStart = await _productionReplenishmentService
            .HasNecessaryReplenishmentsAsync(ProductionRunModel, productionRunProductModel.Id);
        if (!canStart)
        {
            _messageDialogManager.Show("Fornecimento insuficiente para iniciar produção", "Erro", icon: MessageDialogIcon.Error);
            return;
        }

        // Lanes move to the product being started: each other product loses any lane the new one
        // uses, and one left with no lanes while in progress is stopped. For example, if another
        // product holds lanes "1","2","3" and the new one takes "3","4", the other keeps "1","2"
        // and stays in progress.
        foreach (var prp in ProductionRunModel.ProductionRunProducts)
        {
            if (prp != productionRunProductModel)
            {
                var removingLanes = prp.Lanes.Where(lane => productionRunProductModel.Lanes.Contains(lane)).ToList();
                foreach (var lane in removingLanes)
                {
                    prp.Lanes.Remove(lane);
                }

                if (prp.Lanes.Count == 0 && prp.ProductionState.Code == "inProgress")
                {
                    prp.ProductionState = _productionStates.First(ps => ps.Code == "stopped");
                }
            }
        }

        // The first start fixes StartDate; restarting a stopped product keeps its original start
        // time.
        if (productionRunProductModel.StartDate is null)
        {
            productionRunProductModel.StartDate = DateTime.Now;
        }

        // Throws when the cached lookups lack an "OP" document type or an "in_progress" document
        // status.
        var documentType = _documentTypes
            .First(dt => dt.Code == "OP");
        var documentStatus = _documentStatuses
            .First(ds => ds.Code == "in_progress");

        // A production order document is created only on the first start and linked to the current
        // batch with zero quantity; restarts reuse the existing document.
        if (productionRunProductModel.ProductionOrderDocument is null)
        {
            var productionOrderDocument = new Document
            {
                Date = DateTime.Now,
                Series = _terminalSeries,
                DocumentType = documentType,
                DocumentStatus = documentStatus,
                EggGrader = ProductionRunModel.EggGrader,
                OriginLocation = ProductionRunModel.OriginLocation,
                DestinationLocation = ProductionRunModel.DestinationLocation,
                Product = productionRunProductModel.Product,
                BOM = productionRunProductModel.BOM,
                ProductPackaging = productionRunProductModel.ProductPackaging,
                QuantityPlanned = productionRunProductModel.PlannedQuantity,
                QuantityProduced = 0,
                DocumentProductionBatches =
                [
                    new DocumentProductionBatch
                    {
                        ProductionBatch =  productionBatchModel.GetEntity(),
                        Quantity = 0,
                    }
                ],
            };

            // The saved document returned by the service replaces the local one so the product
            // keeps the persisted instance.
            productionOrderDocument = await _documentService.SaveDocumentAsync(productionOrderDocument);
            productionRunProductModel.ProductionOrderDocument = productionOrderDocument;
        }

        productionRunProductModel.ProductionState = _productionStates
            .First(ps => ps.Code == "inProgress");
    }

    /// <summary>
    /// The guard repeats CanStartProduction because the command can be invoked after the selection
    /// or state changed without a re-query.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanStartProduction))]
    private async Task StartProduction()
    {
        if (!CanStartProduction())
        {
            return;
        }

        await StartProductionAsync(SelectedProductionRunProduct!);

        await Save();
        await RefreshReplenishmentsDebounced();
    }

    /// <summary>
    /// Requires a selected product with a state and at least one lane, in "draft", "pending",
    /// "stopped" or "ready"; products already in progress or finished cannot be started.
    /// </summary>
    private bool CanStartProduction()
    {
        if (SelectedProductionRunProduct is null)
        {
            return false;
        }

        if (SelectedProductionRunProduct.ProductionState is null)
        {
            return false;
        }

        if (SelectedProductionRunProduct.Lanes.Count <= 0)
        {
            return false;
        }

        List<string> canStartStates = [
            "draft",
            "pending",
            "stopped",
            "ready"
        ];
        if (!canStartStates.Contains(SelectedProductionRunProduct.ProductionState.Code))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Stopping only changes the product state; its lanes and production order document are kept
    /// for a later restart.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanStopProduction))]
    private async Task StopProduction()
    {
        if (!CanStopProduction())
        {
            return;
        }

        SelectedProductionRunProduct!.ProductionState = _productionStates.First(ps => ps.Code == "stopped");

        await Save();
        await RefreshReplenishmentsDebounced();
    }
    /// <summary>
    /// Only a product in "inProgress" can be stopped.
    /// </summary>
    private bool CanStopProduction()
    {
        if (SelectedProductionRunProduct is null)
        {
            return false;
        }

        if (SelectedProductionRunProduct.ProductionState is null)
        {
            return false;
        }

        if (SelectedProductionRunProduct.ProductionState.Code != "inProgress")
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Shared by add and edit: the optional argument is the product being edited. It needs at least
    /// one supply because the first row of ProductionRunSuppliesView provides the production system
    /// and the lay date that bound what the dialog offers.
    /// </summary>
    private ProductionRunProduct? ShowProductionProductDetailDialog(ProductionRunProduct? productionRunProduct = null)
    {
        if (ProductionRunModel.EggGrader is null)
        {
            return null;
        }

        if (ProductionRunModel.ProductionRunSupplies.Count == 0)
        {
            _messageDialogManager.Show(
                "Configurar Fornecimento primeiro", "Erro", icon: MessageDialogIcon.Error
            );
            return null;
        }

        var firstSupply = ProductionRunSuppliesView?.GetItemAt(0) as ProductionRunSupplyModel;
        if (firstSupply is null)
        {
            _messageDialogManager.Show(
                "Erro desconhecido", "Erro", icon: MessageDialogIcon.Error
            );
            return null;
        }

        if (!firstSupply.LayDate.HasValue)
        {
            _messageDialogManager.Show(
                "Erro interno - Data de Postura vazia", "Erro", icon: MessageDialogIcon.Error
            );
            return null;
        }

        if (firstSupply.EggProductionSystem is null)
        {
            _messageDialogManager.Show(
                "Erro interno - Modo de Produção vazio", "Erro", icon: MessageDialogIcon.Error
            );
            return null;
        }

        var eggProductionSystem = firstSupply.EggProductionSystem;

        // Ids of products already in the run are passed to the dialog; Distinct keeps one entry
        // when a product appears on several lines.
        var eggProducts = ProductionRunModel.ProductionRunProducts
            .Select(p => p.Product!.Id!.Value)
            .Distinct()
            .ToList();
        // The latest lay date offered is the first supply's lay date plus 28 days.
        var eggLayingDateMin = firstSupply.LayDate!.Value;
        var eggLayingDateMax = eggLayingDateMin.AddDays(28);
        // Lanes used by in-progress products are passed as taken; when editing, the edited product
        // is excluded so its own lanes remain selectable.
        var productionRunProducts = ProductionRunModel.ProductionRunProducts
            .Where(prp => prp.ProductionState?.Code == "inProgress");
        if (productionRunProduct != null)
        {
            productionRunProducts = productionRunProducts
                .Where(prp => prp.Id != productionRunProduct!.Id);
        }
        var usedLanes = productionRunProducts
            .SelectMany(prp => prp.Lanes)
            .Distinct()
            .ToList();

        var dialog = new ProductionProductDetailDialog(
            ProductionRunModel.EggGrader,
            eggProductionSystem,
            usedLanes,
            eggProducts,
            productionRunProduct,
            eggLayingDateMax
        );
        var dialogResult = dialog.ShowDialog();
        if (dialogResult is not true || dialog.Result is null)
        {
            return null;
        }

        // A product belonging to another production system than the first supply is rejected,
        // which keeps all products of the run on one system.
        if (dialog.Result.Product.EggProductionSystemId != eggProductionSystem.Id)
        {
            _messageDialogManager.Show(
                "Não permitido", "Erro", icon: MessageDialogIcon.Error
            );
            return null;
        }

        return dialog.Result;
    }

    /// <summary>
    /// Edits the selected product through the same dialog; the entity is cloned so cancelling or a
    /// rejected result leaves the original model untouched.
    /// </summary>
    [RelayCommand]
    private async Task ProductionGridDoubleClick()
    {
        if (ProductionRunModel.EggGrader is null)
        {
            return;
        }

        if (SelectedProductionRunProduct is null)
        {
            return;
        }

        var prpm = SelectedProductionRunProduct;
        var clone = SelectedProductionRunProduct.GetEntity().GetClone();
        var productionRunProduct = ShowProductionProductDetailDialog(clone);
        if (productionRunProduct is null)
        {
            return;
        }

        // If the product was removed from the run while the dialog was open, the edit is dropped.
        var index = ProductionRunModel.ProductionRunProducts.IndexOf(prpm);
        if (index < 0)
        {
            return;
        }

        var productionRunProductModel = new ProductionRunProductModel(productionRunProduct);
        // Replacing the item at the same index keeps the product's position in the underlying
        // collection while swapping in a fresh model.
        ProductionRunModel.ProductionRunProducts[index] = productionRunProductModel;
        
        if (productionRunProductModel.ProductionState!.Code == "inProgress")
        {
            // The start sets the product in progress only when it really starts; else it keeps
            // its earlier state.
            productionRunProductModel.ProductionState = prpm.ProductionState;
            await StartProductionAsync(productionRunProductModel);
        }

        await Save();
        await RefreshReplenishmentsDebounced();
    }

    /// <summary>
    /// Stats are shown only for products that have produced or are producing: "inProgress",
    /// "stopped" or "finished"; the checks mirror CanShowProductionStats.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanShowProductionStats))]
    private void ShowProductionStats()
    {
        if (SelectedProductionRunProduct is null)
        {
            return;
        }

        if (SelectedProductionRunProduct.ProductionState is null)
        {
            return;
        }

        List<string> showStatsStates = [
            "inProgress",
            "stopped",
            "finished"
        ];
        if (!showStatsStates.Contains(SelectedProductionRunProduct.ProductionState.Code))
        {
            return;
        }

        var dialog = new ProductionStatusDialog(SelectedProductionRunProduct.GetEntity());
        dialog.ShowDialog();
    }
    private bool CanShowProductionStats()
    {
        if (SelectedProductionRunProduct is null)
        {
            return false;
        }

        if (SelectedProductionRunProduct.ProductionState is null)
        {
            return false;
        }

        List<string> showStatsStates = [
            "inProgress",
            "stopped",
            "finished"
        ];
        if (!showStatsStates.Contains(SelectedProductionRunProduct.ProductionState.Code))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Prints packaging labels using the output data of the product's first lane; the lane must
    /// parse as an integer because lane outputs are keyed by numeric lane.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanPrintPackagingLabel))]
    private async Task PrintPackagingLabel()
    {
        if (!CanPrintPackagingLabel())
        {
            return;
        }

        if (SelectedProductionRunProduct is null)
        {
            return;
        }

        if (SelectedProductionRunProduct.Lanes.Count == 0)
        {
            return;
        }

        // Only the first lane is used; for lanes "2","5" the label data comes from lane 2.
        if (!int.TryParse(SelectedProductionRunProduct.Lanes.First(), out var firstLane))
        {
            return;
        }

        var dialog = new PrintPackagingLabelDialog(SelectedProductionRunProduct);
        dialog.ShowDialog();

        if (dialog.DialogResult is not true || dialog.Result is null)
        {
            return;
        }

        // The dialog returns the printer, the report file and the number of copies; the report
        // file is passed by Id.
        var (printer, reportFile, copies) = dialog.Result.Value;

        // First throws when GetLaneOutputs has no entry for that lane.
        var laneOutput = ProductionRunModel.GetLaneOutputs().First(lo => lo.Lane == firstLane);

        var packagingLabelDto = new PackagingLabelDto
        {
            ProductName = laneOutput.ProductName,
            PackingCenterCode = laneOutput.PackingCenterCode,
            PackingCenterName = laneOutput.PackingCenterName,
            EggGradeCode = laneOutput.EggGrade,
            SizesCode = laneOutput.EggSize,
            SizesDescription = laneOutput.EggSizeDescription,
            PackingDate = laneOutput.PackingDate,
            BestBeforeDate = laneOutput.BestBeforeDate,
            LotCode = laneOutput.LotCode,
            TradeLotCode = laneOutput.TradeLotCode,
            Quantity = laneOutput.Quantity,
            Gtin = laneOutput.GTIN,
        };
        await _documentPrintingService.PrintPackagingLabel(packagingLabelDto, printer, reportFile.Id, copies);
    }

    /// <summary>
    /// Same state rule as the stats command: "inProgress", "stopped" or "finished".
    /// </summary>
    private bool CanPrintPackagingLabel()
    {
        if (SelectedProductionRunProduct is null)
        {
            return false;
        }

        if (SelectedProductionRunProduct.ProductionState is null)
        {
            return false;
        }

        List<string> printLabelStates = [
            "inProgress",
            "stopped",
            "finished"
        ];
        if (!printLabelStates.Contains(SelectedProductionRunProduct.ProductionState.Code))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the single production system of the requested supply group. For the current group
    /// (isNext false), if no supply is in it, active supplies are used instead. It returns null
    /// when the group is empty and throws when its supplies mix systems, so callers can treat a
    /// non-null result as the one system of that group.
    /// </summary>
    private EggProductionSystem? GetEggProductionSystem(bool isNext = false)
    {
        var prss = ProductionRunModel.ProductionRunSupplies
            .Where(prs => prs.IsNext == isNext);
        if (!prss.Any() && !isNext)
        {
            prss = ProductionRunModel.ProductionRunSupplies
                .Where(prs => prs.ProductionRunSupplyStatus.Code == "active");
        }

        if (!prss.Any())
        {
            return null;
        }

        var systems = prss
            .Select(s => s.EggProductionSystem)
            .DistinctBy(eps => eps!.Id!.Value);

        if (systems.Count() == 0)
        {
            throw new Exception("Fornecimentos sem Modo de Produção");
        }

        if (systems.Count() > 1)
        {
            throw new Exception("Fornecimentos com mais de um Modo de Produção");
        }

        return systems.First();
    }

    /// <summary>
    /// Adds a supply from the dialog as "waiting" and decides whether it belongs to the current
    /// system or the next one. With current system A and next system B, an A supply is current, a B
    /// supply is next and a C supply is rejected; with A and no next system, a B supply becomes
    /// next.
    /// </summary>
    [RelayCommand]
    public async Task AddSupply()
    {
        try
        {
            if (ProductionRunModel.EggGrader is null)
            {
                return;
            }

            // Active supplies are forced back into the current group before the systems are
            // computed.
            foreach (var pr in ProductionRunModel.ProductionRunSupplies)
            {
                if (pr.ProductionRunSupplyStatus.Code == "active")
                {
                    pr.IsNext = false;
                }
            }

            var eggProductionSystem = GetEggProductionSystem(false);
            var nextEggProductionSystem = GetEggProductionSystem(true) ;

            // The dialog is seeded with the current system, or the next one when there is no
            // current supply.
            var dialog = new ProductionSupplyDetailDialog(
                ProductionRunModel.EggGrader ,
                eggProductionSystem ?? nextEggProductionSystem,
                null
            );
            var dialogResult = dialog.ShowDialog();
            if (dialogResult is not true || dialog.Result is null)
            {
                return;
            }

            var productionRunSupply = dialog.Result;
            productionRunSupply.ProductionRunSupplyStatus = _productionRunSupplyStatuses
                .FirstOrDefault(s => s.Code == "waiting")!;
            var isNext = false; 
            if (eggProductionSystem != null)
            {
                if (productionRunSupply.EggProductionSystem!.Id != eggProductionSystem.Id
                    && nextEggProductionSystem != null)
                {
                    if (productionRunSupply.EggProductionSystem!.Id != nextEggProductionSystem.Id)
                    {
                        _messageDialogManager.Show(
                            "Não permitido", "Erro", icon: MessageDialogIcon.Error
                        );
                        return;
                    }
                }
                isNext = productionRunSupply.EggProductionSystem!.Id != eggProductionSystem.Id;
            }
            productionRunSupply.IsNext = isNext;
            // SortOrder is one past the highest in the same group; DefaultIfEmpty makes the first
            // supply of a group get 1.
            var sortOrder = ProductionRunModel.ProductionRunSupplies
                .Where(prs => prs.IsNext == isNext)
                .Select(prs => prs.SortOrder)
                .DefaultIfEmpty()
                .Max();
            productionRunSupply.SortOrder = sortOrder + 1;
            var productionRunSupplyModel = new ProductionRunSupplyModel(productionRunSupply);
            ProductionRunModel.ProductionRunSupplies.Add(productionRunSupplyModel);
            // When the run had no current system, this supply defines it, so the current batch
            // takes its trade lot code, system, producer and lay date, with best-before 28 days
            // after the lay date.
            if (eggProductionSystem == null && ProductionRunModel.CurrentProductionBatch != null)
            {
                ProductionRunModel.CurrentProductionBatch.TradeLotCode = TradeLotUtil.GenerateTradeLotCode(
                    ProductionRunModel.Date,
                    productionRunSupplyModel.EggProducerTypeCode == EggProducerTypeCode.Free
                );
                ProductionRunModel.CurrentProductionBatch.EggProductionSystem = productionRunSupplyModel.EggProductionSystem;
                ProductionRunModel.CurrentProductionBatch.EggProducerCode = productionRunSupplyModel.EggProducerCode;
                ProductionRunModel.CurrentProductionBatch.LayDate = productionRunSupplyModel.LayDate;
                ProductionRunModel.CurrentProductionBatch.BestBeforeDate = ProductionRunModel.CurrentProductionBatch.LayDate!.Value.AddDays(28);
            }

            ProductionRunSuppliesView?.Refresh();

            await Save();
            await RefreshReplenishmentsDebounced();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Erro ao adicionar fornecimento");
            _messageDialogManager.ShowError($"Erro: {ex.Message}", "Erro Interno");
        }
    }

    /// <summary>
    /// Removing the last supply also clears the current batch's trade lot code, since no supply is
    /// left to define it.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanRemoveSupply))]
    private async Task RemoveSupply()
    {
        if (SelectedProductionRunSupply is null)
        {
            return;
        }

        ProductionRunModel.ProductionRunSupplies.Remove(SelectedProductionRunSupply);
        if (ProductionRunModel.ProductionRunSupplies.Count == 0 && ProductionRunModel.CurrentProductionBatch != null)
        {
            ProductionRunModel.CurrentProductionBatch.TradeLotCode = string.Empty;
        }
        await Save();
        await RefreshReplenishmentsDebounced();
    }

    /// <summary>
    /// Only a supply still "waiting" can be removed; active supplies stay.
    /// </summary>
    private bool CanRemoveSupply()
    {
        if (SelectedProductionRunSupply is null)
        {
            return false;
        }

        if (SelectedProductionRunSupply.ProductionRunSupplyStatus?.Code != "waiting")
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Renumbers the selected supply's group with waiting supplies from 0 upward and swaps the
    /// selected one with the waiting supply before it. For waiting A, B, C at 0, 1, 2 with C
    /// selected, C gets 1 and B gets 2. Active supplies are set to 0 and skipped, so they never
    /// take part in the swap.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanMoveUpSupply))]
    private async Task MoveUpSupply()
    {
        if (SelectedProductionRunSupply is null)
        {
            return;
        }

        if (SelectedProductionRunSupply.ProductionRunSupplyStatus?.Code != "waiting")
        {
            return;
        }

        var orderedSupplies = ProductionRunModel.ProductionRunSupplies
            .Where(prs => prs.IsNext == SelectedProductionRunSupply.IsNext)
            .OrderBy(prs => prs.ProductionRunSupplyStatus?.Code == "active" ? 0 : 1)
            .ThenBy(prs => prs.SortOrder);

        var i = 0;
        ProductionRunSupplyModel? previous = null;
        foreach (var prs in orderedSupplies)
        {
            if (prs.ProductionRunSupplyStatus?.Code == "active")
            {
                prs.SortOrder = 0;
                continue;
            }

            // previous is set only for waiting supplies, since active ones hit continue before the
            // assignment; a selected supply that is the first waiting one keeps its new number.
            if (prs == SelectedProductionRunSupply && previous is not null)
            {
                prs.SortOrder = previous.SortOrder;
                previous.SortOrder = i;
            }
            else
            {
                prs.SortOrder = i;
            }

            i++;
            previous = prs;
        }

        ProductionRunSuppliesView?.Refresh();

        await Save();
    }

    /// <summary>
    /// With n active supplies, a waiting supply at view index n is treated as already at the top;
    /// for example with one active supply, the supply at index 1 cannot move up.
    /// </summary>
    private bool CanMoveUpSupply()
    {
        if (SelectedProductionRunSupply is null)
        {
            return false;
        }

        if (SelectedProductionRunSupply.ProductionRunSupplyStatus?.Code != "waiting")
        {
            return false;
        }

        var countActiveSupplies = ProductionRunModel.ProductionRunSupplies
            .Count(s => s.ProductionRunSupplyStatus?.Code == "active");
        var currentIndex = ProductionRunSuppliesView?.IndexOf(SelectedProductionRunSupply);
        if (currentIndex == countActiveSupplies)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Mirrors MoveUpSupply but swaps the selected supply with the one after it: for waiting A, B,
    /// C with A selected, B gets 0 and A gets 1, and C stays at 2.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanMoveDownSupply))]
    private async Task MoveDownSupply()
    {
        if (SelectedProductionRunSupply is null)
        {
            return;
        }

        if (SelectedProductionRunSupply.ProductionRunSupplyStatus?.Code != "waiting")
        {
            return;
        }

        var orderedSupplies = ProductionRunModel.ProductionRunSupplies
            .Where(prs => prs.IsNext == SelectedProductionRunSupply.IsNext)
            .OrderBy(prs => prs.ProductionRunSupplyStatus?.Code == "active" ? 0 : 1)
            .ThenBy(prs => prs.SortOrder);

        var i = 0;
        ProductionRunSupplyModel? previous = null;
        foreach (var prs in orderedSupplies)
        {
            if (prs.ProductionRunSupplyStatus?.Code == "active")
            {
                prs.SortOrder = 0;
                continue;
            }

            if (previous is not null && previous == SelectedProductionRunSupply)
            {
                prs.SortOrder = previous.SortOrder;
                previous.SortOrder = i;
            }
            else
            {
                prs.SortOrder = i;
            }

            i++;
            previous = prs;
        }

        ProductionRunSuppliesView?.Refresh();

        await Save();
    }

    /// <summary>
    /// The selected supply cannot move down when it is the last row of the view; for example with
    /// four supplies, index 3 is last.
    /// </summary>
    private bool CanMoveDownSupply()
    {
        if (SelectedProductionRunSupply is null)
        {
            return false;
        }

        if (SelectedProductionRunSupply.ProductionRunSupplyStatus?.Code != "waiting")
        {
            return false;
        }

        var countSupplies = ProductionRunModel.ProductionRunSupplies.Count();
        var currentIndex = ProductionRunSuppliesView?.IndexOf(SelectedProductionRunSupply);
        if (currentIndex == countSupplies - 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Activates the next waiting supply in queue order. Compared with the view's first supply, a
    /// different production system or a different lay date or producer requires confirmation and a
    /// new production batch; if the user declines or the batch cannot be created, nothing changes.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanActivateSupply))]
    private async Task ActivateSupply()
    {
        var nextWaitingSupply = GetFirstWaitingSupply();
        if (nextWaitingSupply is null)
        {
            return;
        }

        if (ProductionRunModel.ProductionRunSupplies.Count > 0)
        {
            var firstSupply = ProductionRunSuppliesView?.GetItemAt(0) as ProductionRunSupplyModel;
            if (firstSupply is not null)
            {
                if (nextWaitingSupply.EggProductionSystem!.Id != firstSupply.EggProductionSystem!.Id)
                {
                    var result = _messageDialogManager.Show(
                        "Vai ser criado um novo lote de produção!\nTodas as produções serão finalizadas.\nTem a certeza que quer continuar?",
                        "Confirmação",
                        MessageDialogButton.YesNo,
                        MessageDialogIcon.Warning
                    );
                    if (result == MessageDialogResult.No)
                    {
                        return;
                    }

                    if (!await StartNewProductionBatchAsync())
                    {
                        return;
                    }
                }
                else if (nextWaitingSupply.LayDate != firstSupply.LayDate
                    || nextWaitingSupply.EggProducerCode != firstSupply.EggProducerCode)
                {
                    var result = _messageDialogManager.Show(
                        "Vai ser criado um novo lote de produção!\nTodas as produções serão atualizadas com nova data de expiração.\nTem a certeza que quer continuar?",
                        "Confirmação",
                        MessageDialogButton.YesNo,
                        MessageDialogIcon.Warning
                    );
                    if (result == MessageDialogResult.No)
                    {
                        return;
                    }

                    if (!await StartNewProductionBatchAsync())
                    {
                        return;
                    }
                }
            }
        }

        // Zones pass to the newly activated supply: each active supply loses the zones the new one
        // covers, and active supplies left with no zones are removed from the run.
        var removingSupplies = new List<ProductionRunSupplyModel>();
        foreach (var supply in ProductionRunModel.ProductionRunSupplies.Where(prs => prs.ProductionRunSupplyStatus is not null && prs.ProductionRunSupplyStatus.Code == "active"))
        {
            var removingZones = supply.Zones.Where(zone => nextWaitingSupply.Zones.Contains(zone)).ToList();

            foreach (var zone in removingZones)
            {
                supply.Zones.Remove(zone);
            }

            if (supply.Zones.Count == 0)
            {
                removingSupplies.Add(supply);
            }
        }

        foreach (var supply in removingSupplies)
        {
            ProductionRunModel.ProductionRunSupplies.Remove(supply);
        }

        nextWaitingSupply.ProductionRunSupplyStatus = _productionRunSupplyStatuses
            .First(s => s.Code == "active");

        ProductionRunSuppliesView?.Refresh();

        // Saving with refresh reloads the run from storage, so the model, views and the new batch
        // come back as stored.
        await Save(refresh: true);
        await RefreshReplenishmentsDebounced();
    }

    /// <summary>
    /// Closes the current batch if it has no end time yet, and opens a new one with the next lot
    /// sequence number for the run date. Its trade lot, system, producer and dates are copied from
    /// the supply about to be activated, or from the first supply when none is waiting. A failure
    /// here is logged and shown, not rethrown, and false tells ActivateSupply not to activate the
    /// supply.
    /// </summary>
    private async Task<bool> StartNewProductionBatchAsync()
    {
        try
        {
            if (ProductionRunModel is null)
            {
                return false;
            }

            var firstSupply = ProductionRunSuppliesView?.GetItemAt(0) as ProductionRunSupplyModel;
            var nextWaitingSupply = GetFirstWaitingSupply();

            var now = DateTime.Now;
            var current = ProductionRunModel.CurrentProductionBatch;
            // An end time already set on the current batch is kept; only an open batch is closed
            // now.
            if (current is not null)
            {
                current.EndDateTime ??= now;
            }

            var date = ProductionRunModel.Date;
            var pc = ProductionRunModel.PackingCenterLocation;
            var sequenceNumber = await GetNextSequenceNumber(date);

            var supply = nextWaitingSupply ?? firstSupply;
            var isFree = supply?.EggProducerTypeCode == EggProducerTypeCode.Free;
            var newProductionBatch = new ProductionBatch
            {
                ProductionRun = ProductionRunModel.GetEntity(),
                ProductionDate = date,
                StartDateTime = now,
                EndDateTime = null,
                BatchCode = GenerateProductionLotCode(date, pc, sequenceNumber),
                PackingCenterLocation = pc,
                LotSequenceNumber = sequenceNumber,
                TradeLotCode = TradeLotUtil.GenerateTradeLotCode(date, isFree),
                EggProductionSystem = supply?.EggProductionSystem,
                EggProducerCode = supply?.EggProducerCode,
                LayDate = supply?.LayDate,
                BestBeforeDate = supply?.LayDate?.AddDays(28),
            };

            // Only a change of production system finishes every product and its production order
            // document and empties the product list; a change of lay date or producer keeps the
            // products running into the new batch.
            if (firstSupply != null && nextWaitingSupply != null && firstSupply.EggProductionSystem!.Id != nextWaitingSupply.EggProductionSystem!.Id)
            {
                foreach (var prp in ProductionRunModel.ProductionRunProducts)
                {
                    prp.ProductionState = _productionStates.First(ps => ps.Code == "finished");

                    if (prp.ProductionOrderDocument != null)
                    {
                        await _documentService.SetDocumentStatusAsync(prp.ProductionOrderDocument.Id!.Value, "finished");
                    }
                }

                ProductionRunModel.ProductionRunProducts.Clear();
            }

            // The new batch is only added to the model; it is persisted by the save that
            // ActivateSupply performs afterwards.
            ProductionRunModel.ProductionBatches.Add(new ProductionBatchModel(newProductionBatch));
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Erro ao criar novo lote de produção");
            _messageDialogManager.ShowError($"Erro ao criar novo lote de produção: {ex.Message}", "Erro Interno");
            return false;
        }
    }

    private bool CanActivateSupply()
    {
        var firstWaitingSupply = GetFirstWaitingSupply();
        if (firstWaitingSupply is null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Chooses the supply to activate next: waiting supplies of the current group come first, and
    /// only when there are none are the next group's waiting supplies used. Among those, the lowest
    /// SortOrder wins, and ties go to whichever appears first in ProductionRunSuppliesView.
    /// </summary>
    private ProductionRunSupplyModel? GetFirstWaitingSupply()
    {
        // Prefer waiting supplies from active system
        var waitingSupplies = ProductionRunModel.ProductionRunSupplies
            .Where(prs => !prs.IsNext)
            .Where(prs => prs.ProductionRunSupplyStatus?.Code == "waiting");

        if (!waitingSupplies.Any())
        {
            // If there's no waiting for active system, get from next system
            waitingSupplies = ProductionRunModel.ProductionRunSupplies
                .Where(prs => prs.IsNext)
                .Where(prs => prs.ProductionRunSupplyStatus?.Code == "waiting");
        }

        if (!waitingSupplies.Any())
        {
            return null;
        }

        // For example, waiting supplies with SortOrder 2, 1 and 1 leave the two with 1, and the
        // one listed earlier in the view is returned.
        var minSortOrder = waitingSupplies.Min(prs => prs.SortOrder);
        var minSortOrderSupplies = waitingSupplies.Where(prs => prs.SortOrder == minSortOrder);

        if (!minSortOrderSupplies.Any())
        {
            return null;
        }

        var firstSupply = minSortOrderSupplies.First();
        if (ProductionRunSuppliesView != null)
        {
            foreach (var supply in minSortOrderSupplies)
            {
                if (ProductionRunSuppliesView.IndexOf(supply) < ProductionRunSuppliesView.IndexOf(firstSupply))
                {
                    firstSupply = supply;
                }
            }
        }

        return firstSupply;
    }

    /// <summary>
    /// Replenishes a required item: the stock search excludes the origin location itself and is
    /// limited to the origin's building, and the chosen stock is moved into the origin location by
    /// a new movement document.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanAddReplenishment))]
    private async Task AddReplenishment()
    {
        if (SelectedReplenishment is null)
        {
            return;
        }

        if (!SelectedReplenishment!.Parent.IsRequired)
        {
            return;
        }

        var inventoryFilter = new InventoryFilter
        {
            ProductId = SelectedReplenishment.Parent.Product.Id,
            ExcludedLocationIds = [ProductionRunModel.OriginLocationId!.Value],
            BuildingId = ProductionRunModel.OriginLocation.ParentId,
        };
        // Raw eggs must match the current supply, so the search is narrowed to lay dates from the
        // first supply's lay date onward and to its producer.
        if (SelectedReplenishment.Parent.Product.ProductType.Code == "rawegg")
        {
            var firstSupply = ProductionRunModel.ProductionRunSupplies.Count > 0
                ? ProductionRunSuppliesView?.GetItemAt(0) as ProductionRunSupplyModel
                : null;
            if(firstSupply is null)
            {
                _messageDialogManager.Show(
                    "Erro desconhecido", "Erro", icon: MessageDialogIcon.Error
                );
                return;
            }

            if (!firstSupply!.LayDate.HasValue)
            {
                _messageDialogManager.Show(
                    "Erro interno - Data de Postura vazia", "Erro", icon: MessageDialogIcon.Error
                );
                return;
            }

            if (firstSupply.EggProductionSystem is null)
            {
                _messageDialogManager.Show(
                    "Erro interno - Modo de Produção vazio", "Erro", icon: MessageDialogIcon.Error
                );
                return;
            }

            inventoryFilter.MinLayingDate = firstSupply.LayDate;
            inventoryFilter.EggProducerCode = firstSupply.EggProducerCode;
        }

        var dialog = new StockLevelSearchDialog(inventoryFilter);
        var dialogResult = dialog.ShowDialog();
        if (dialogResult is null || dialog.Result is null)
        {
            return;
        }

        // The document is built against the terminal's series and then saved separately; the
        // resulting Document events trigger a replenishment refresh.
        var document = await _stockMovementHelperService.CreateMSDocumentAsync(
            _terminalSeries,
            dialog.Result,
            ProductionRunModel.OriginLocation
        );

        await _documentService.SaveDocumentAsync(document);
        _messageDialogManager.Show("Movimento de entrada realizado com sucesso.", "Sucesso", icon: MessageDialogIcon.Information);
    }

    private bool CanAddReplenishment()
    {
        if (SelectedReplenishment is null)
        {
            return false;
        }

        if (!SelectedReplenishment.Parent.IsRequired)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns stock of a non-required item to where it came from. The origin is found from the
    /// handling unit's stock history: the last movement must be at the current location, and the
    /// default destination is the latest IN movement at any other location.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanReturnReplenishment))]
    private async Task ReturnReplenishment()
    {
        if (SelectedReplenishment is null)
        {
            return;
        }

        if (SelectedReplenishment.Parent.IsRequired)
        {
            return;
        }

        StockLevel existingStockLevel = SelectedReplenishment.StockLevel;

        var stockHistory = await _inventoryService.GetStockHistoryAsync(
            new InventoryFilter { HandlingUnitId = existingStockLevel.HandlingUnit.Id, ProductId = existingStockLevel.Product.Id!.Value }
        );
        // A history of one movement or fewer gives no earlier location to return to.
        if (stockHistory.Count <= 1)
        {
            _messageDialogManager.Show(
                "Erro interno - não é possível determinar o local de origem", "Erro Interno", icon: MessageDialogIcon.Error
            );
            return;
        }

        if (stockHistory.Last().Location.Id != existingStockLevel.Location.Id)
        {
            _messageDialogManager.Show(
                "Erro interno - descrepancia de local de stock", "Erro Interno", icon: MessageDialogIcon.Error
            );
            return;
        }
        var inStockMovement = stockHistory
            .LastOrDefault(
                m => m.Location.Id != existingStockLevel.Location.Id
                && m.Direction == StockMovementDirection.IN
            );
        if (inStockMovement is null)
        {
            _messageDialogManager.Show(
                "Erro interno - não é possível determinar o local de origem", "Erro Interno", icon: MessageDialogIcon.Error
            );
            return;
        }

        var defaultDestinationLocation = inStockMovement.Location;

        // The dialog defaults to the whole quantity of the stock level and the derived origin, and
        // the user may change both.
        var dialog = new ProductionReturnReplenishmentDialog(
            existingStockLevel,
            defaultDestinationLocation,
            existingStockLevel.Quantity
        );
        var dialogResult = dialog.ShowDialog();

        if (dialogResult is null || dialog.Result is null)
        {
            return;
        }

        var (destinationLocation, quantity) = dialog.Result.Value;

        var document = await _stockMovementHelperService.CreateMSDocumentAsync(
            _terminalSeries,
            existingStockLevel,
            destinationLocation,
            quantity
        );

        await _documentService.SaveDocumentAsync(document);
        _messageDialogManager.Show("Movimento de saida realizado com sucesso.", "Sucesso", icon: MessageDialogIcon.Information);
    }

    private bool CanReturnReplenishment()
    {
        if (SelectedReplenishment is null)
        {
            return false;
        }

        if (SelectedReplenishment.Parent.IsRequired)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The run starts only with at least one product and one supply and with every required
    /// replenishment having nonzero stock; replenishments are deduplicated from their lines before
    /// checking.
    /// </summary>
    [RelayCommand]
    private async Task Start()
    {
        if (ProductionRunModel.ProductionRunProducts.Count == 0)
        {
            _messageDialogManager.Show("Sem produções", "Erro Validação", icon: MessageDialogIcon.Error);
            return;
        }

        if (ProductionRunModel.ProductionRunSupplies.Count == 0)
        {
            _messageDialogManager.Show("Sem fornecimentos", "Erro Validação", icon: MessageDialogIcon.Error);
            return;
        }

        var replenishments = Replenishments.Select(rl => rl.Parent).Where(r => r.IsRequired).Distinct();
        var canStart = true;
        foreach (var r in replenishments)
        {
            if (r.Stock == 0)
            {
                canStart = false;
            }
        }

        if (!canStart)
        {
            _messageDialogManager.Show("Abastecimentos em falta", "Erro Validação", icon: MessageDialogIcon.Error);
            return;
        }

        ProductionRunModel.ProductionRunStatus = _productionRunStatuses.First(prs => prs.Code == "in_progress");

        await Save();
    }

    /// <summary>
    /// Stopping changes only the run status; product states and supplies are left as they are.
    /// </summary>
    [RelayCommand]
    private async Task Stop()
    {
        ProductionRunModel.ProductionRunStatus = _productionRunStatuses.First(prs => prs.Code == "stopped");

        await Save();
    }

    private bool Validate(ProductionRun productionRun)
    {
        if (ProductionRunModel.OriginLocation is null)
        {
            _messageDialogManager.Show("Armazem Componentes inválido ou vazio", "Erro Validação", icon: MessageDialogIcon.Error);
            return false;
        }

        if (ProductionRunModel.DestinationLocation is null)
        {
            _messageDialogManager.Show("Armazem Produto Acabado inválido ou vazio", "Erro Validação", icon: MessageDialogIcon.Error);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Every write of the run passes through here, serialized by _saveGate; the finally block
    /// clears IsBusy and releases the gate even when the save throws, so later saves are not
    /// blocked.
    /// </summary>
    private async Task<ProductionRun> SaveEntity(ProductionRun productionRun)
    {
        await _saveGate.WaitAsync();
        IsBusy = true;
        try
        {
            return await _productionRunService.SaveAsync(productionRun);
        }
        finally
        {
            IsBusy = false;
            _saveGate.Release();
        }
    }

    /// <summary>
    /// Saves the model's entity; with refresh the whole run is reloaded from storage, otherwise the
    /// saved Id is copied onto the entity produced by GetEntity.
    /// </summary>
    private async Task Save(bool refresh = false)
    {
        var productionRun = ProductionRunModel.GetEntity();
        var savedProductionRun = await SaveEntity(productionRun);
        if (refresh)
        {
            await LoadProductionRunAsync(savedProductionRun.Id!.Value);
        }
        else
        {
            productionRun.Id = savedProductionRun.Id;
        }
    }
}
