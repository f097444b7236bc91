/*
 * Exposes one production batch to bindings by reading and writing the wrapped entity itself,
 * keeping no copy of its values. Batch code and production date are read-only, and GetEntity
 * returns that same instance with any edits already in it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Shared.Data.Entities;

namespace Shared.Common.Models;

/// <summary>
/// Observable wrapper of a production batch: the lot under which the run packs until it ends.
/// </summary>
public class ProductionBatchModel(ProductionBatch entity) : ObservableObject
{
    public string BatchCode => entity.BatchCode;
    public DateTime ProductionDate => entity.ProductionDate;

    /// <summary>
    /// Null while the batch is open; ProductionRunModel treats the last batch with a null end as
    /// the current one.
    /// </summary>
    public DateTime? EndDateTime
    {
        get => entity.EndDateTime;
        // SetProperty writes the entity and raises PropertyChanged only when the new value differs
        // from the current one.
        set => SetProperty(entity.EndDateTime, value, entity, (e, v) => e.EndDateTime = v);
    }

    public string TradeLotCode
    {
        get => entity.TradeLotCode;
        set => SetProperty(entity.TradeLotCode, value, entity, (e, v) => e.TradeLotCode = v);
    }

    public EggProductionSystem? EggProductionSystem
    {
        get => entity.EggProductionSystem;
        set => SetProperty(entity.EggProductionSystem, value, entity, (e, v) => e.EggProductionSystem = v);
    }

    public string? EggProducerCode
    {
        get => entity.EggProducerCode;
        set => SetProperty(entity.EggProducerCode, value, entity, (e, v) => e.EggProducerCode = v);
    }

    public DateTime? LayDate
    {
        get => entity.LayDate;
        set => SetProperty(entity.LayDate, value, entity, (e, v) => e.LayDate = v);
    }

    public DateTime? BestBeforeDate
    {
        get => entity.BestBeforeDate;
        set => SetProperty(entity.BestBeforeDate, value, entity, (e, v) => e.BestBeforeDate = v);
    }

    public ProductionBatch GetEntity() => entity;
}
