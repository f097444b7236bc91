/*
 * Producer, production system and lay date are read-only pass-throughs to the wrapped entity.
 * Status, next flag and sort order write to it through SetProperty and raise PropertyChanged on a
 * change, which ProductionRunModel forwards as ProductionRunSupplyPropertyChanged while the supply
 * is in its collection. Zones is a separate observable copy taken at construction.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Shared.Data.Entities;
using Shared.Data.Enums;

namespace Shared.Common.Models;

/// <summary>
/// Observable wrapper of one supply of a run: raw eggs of one producer and lay date feeding some
/// of the grader's zones.
/// </summary>
public class ProductionRunSupplyModel(ProductionRunSupply entity) : ObservableObject
{
    public Guid? Id => entity.Id;
    public EggProductionSystem? EggProductionSystem => entity.EggProductionSystem;
    public EggProducerTypeCode EggProducerTypeCode => entity.EggProducerTypeCode;
    public string EggProducerCode => entity.EggProducerCode;
    public DateTime? LayDate => entity.LayDate;
    /// <summary>
    /// Edits to this collection raise no PropertyChanged here and do not reach the entity until
    /// GetEntity copies them back.
    /// </summary>
    public ObservableCollection<string> Zones { get; } = new(entity.Zones);

    public ProductionRunSupplyStatus ProductionRunSupplyStatus
    {
        get => entity.ProductionRunSupplyStatus;
        set => SetProperty(entity.ProductionRunSupplyStatus, value, entity, (e, v) => e.ProductionRunSupplyStatus = v);
    }

    public bool IsNext
    {
        get => entity.IsNext;
        set => SetProperty(entity.IsNext, value, entity, (e, v) => e.IsNext = v);
    }

    public int SortOrder
    {
        get => entity.SortOrder;
        set => SetProperty(entity.SortOrder, value, entity, (e, v) => e.SortOrder = v);
    }

    public ProductionRunSupply GetEntity()
    {
        entity.Zones = [.. Zones];
        return entity;
    }
}
