using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Shared.Common.Dtos;
using Shared.Data.Entities;

namespace Shared.Common.Models;

/// <summary>
/// Observable wrapper of a production run and its productions, supplies and batches. Edits go
/// to the wrapped entity; GetEntity gives it back with the child collections as they stand.
/// </summary>
public class ProductionRunModel : ObservableObject
{
    private readonly ProductionRun _entity;

    public ProductionRunModel() : this(new ProductionRun())
    {
    }

    public ProductionRunModel(ProductionRun entity)
    {
        _entity = entity;
        ProductionRunProducts = new(entity.ProductionRunProducts.Select(p => new ProductionRunProductModel(p)));
        ProductionRunSupplies = new(entity.ProductionRunSupplies.Select(s => new ProductionRunSupplyModel(s)));
        ProductionBatches = new(entity.ProductionBatches.Select(b => new ProductionBatchModel(b)));

        ForwardChildPropertyChanges(ProductionRunProducts, (sender, e) => ProductionRunProductPropertyChanged?.Invoke(sender, e));
        ForwardChildPropertyChanges(ProductionRunSupplies, (sender, e) => ProductionRunSupplyPropertyChanged?.Invoke(sender, e));
    }

    /// <summary>
    /// A property of one of the run's productions changed; the sender is that production's model.
    /// </summary>
    public event PropertyChangedEventHandler? ProductionRunProductPropertyChanged;

    /// <summary>
    /// A property of one of the run's supplies changed; the sender is that supply's model.
    /// </summary>
    public event PropertyChangedEventHandler? ProductionRunSupplyPropertyChanged;

    public Guid? Id => _entity.Id;
    public DateTime Date => _entity.Date;
    public Location PackingCenterLocation => _entity.PackingCenterLocation;
    public Guid? OriginLocationId => _entity.OriginLocationId ?? _entity.OriginLocation?.Id;
    public Location OriginLocation => _entity.OriginLocation;
    public Location DestinationLocation => _entity.DestinationLocation;

    public EggGrader? EggGrader
    {
        get => _entity.EggGrader;
        set => SetProperty(_entity.EggGrader, value, _entity, (e, v) => e.EggGrader = v);
    }

    public EggProductionSystem? EggProductionSystem
    {
        get => _entity.EggProductionSystem;
        set => SetProperty(_entity.EggProductionSystem, value, _entity, (e, v) => e.EggProductionSystem = v);
    }

    public ProductionRunStatus? ProductionRunStatus
    {
        get => _entity.ProductionRunStatus;
        set => SetProperty(_entity.ProductionRunStatus, value, _entity, (e, v) => e.ProductionRunStatus = v);
    }

    public ObservableCollection<ProductionRunProductModel> ProductionRunProducts { get; }
    public ObservableCollection<ProductionRunSupplyModel> ProductionRunSupplies { get; }
    public ObservableCollection<ProductionBatchModel> ProductionBatches { get; }

    /// <summary>
    /// The batch that has not ended yet, the latest one when several are open; null when every
    /// batch has ended.
    /// </summary>
    public ProductionBatchModel? CurrentProductionBatch => ProductionBatches.LastOrDefault(b => b.EndDateTime is null);

    public ProductionRun GetEntity()
    {
        _entity.ProductionRunProducts = ProductionRunProducts.Select(p => p.GetEntity()).ToList();
        _entity.ProductionRunSupplies = ProductionRunSupplies.Select(s => s.GetEntity()).ToList();
        _entity.ProductionBatches = ProductionBatches.Select(b => b.GetEntity()).ToList();
        return _entity;
    }

    /// <summary>
    /// One output per numbered lane of the productions, in their order, with what a packaging
    /// label of that lane prints: the product and packaging of the production, and the lot,
    /// trade lot and dates of the current batch. Lanes whose name is not a number are left out.
    /// </summary>
    public List<LaneOutputDto> GetLaneOutputs()
    {
        var batch = CurrentProductionBatch;
        return ProductionRunProducts
            .SelectMany(p => p.Lanes.Where(lane => int.TryParse(lane, out _)).Select(lane => new LaneOutputDto
            {
                Lane = int.Parse(lane),
                PackingCenterCode = PackingCenterLocation?.Code ?? string.Empty,
                PackingCenterName = PackingCenterLocation?.Name ?? string.Empty,
                ProductName = p.Product.Name,
                Quantity = p.ProductPackaging?.Quantity ?? 0,
                EggGrade = p.Product.EggGrade?.Code ?? string.Empty,
                EggSize = p.Product.EggSize?.Code ?? string.Empty,
                EggSizeDescription = p.Product.EggSize?.Description ?? string.Empty,
                LotCode = batch?.BatchCode ?? string.Empty,
                TradeLotCode = batch?.TradeLotCode ?? string.Empty,
                PackingDate = batch?.ProductionDate.Date ?? Date.Date,
                BestBeforeDate = batch?.BestBeforeDate?.Date ?? default,
                GTIN = p.ProductPackaging?.GTIN ?? string.Empty,
            }))
            .ToList();
    }

    /// <summary>
    /// Passes on the property changes of the children while they are in the collection.
    /// </summary>
    private static void ForwardChildPropertyChanges<T>(ObservableCollection<T> children, PropertyChangedEventHandler forward)
        where T : INotifyPropertyChanged
    {
        void OnChildPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is T child && children.Contains(child))
            {
                forward(sender, e);
            }
        }

        foreach (var child in children)
        {
            child.PropertyChanged += OnChildPropertyChanged;
        }

        children.CollectionChanged += (_, e) =>
        {
            foreach (var child in e.NewItems?.OfType<T>() ?? [])
            {
                child.PropertyChanged -= OnChildPropertyChanged;
                child.PropertyChanged += OnChildPropertyChanged;
            }
        };
    }
}
