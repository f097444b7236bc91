using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Shared.Data.Entities;

namespace Shared.Common.Models;

/// <summary>
/// Observable wrapper of one production of a run: a product packed on some of the grader's
/// lanes.
/// </summary>
public class ProductionRunProductModel(ProductionRunProduct entity) : ObservableObject
{
    public Guid? Id => entity.Id;
    public Product Product => entity.Product;
    public ProductPackaging? ProductPackaging => entity.ProductPackaging;
    public BOM? BOM => entity.BOM;
    public decimal PlannedQuantity => entity.PlannedQuantity;
    public ObservableCollection<string> Lanes { get; } = new(entity.Lanes);

    public ProductionState ProductionState
    {
        get => entity.ProductionState;
        set
        {
            if (SetProperty(entity.ProductionState, value, entity, (e, v) => e.ProductionState = v))
            {
                OnPropertyChanged(nameof(StateSortOrder));
            }
        }
    }

    /// <summary>
    /// The sort order of the production's state, so that the list can be ordered by state.
    /// </summary>
    public int StateSortOrder => ProductionState?.SortOrder ?? 0;

    public DateTime? StartDate
    {
        get => entity.StartDate;
        set => SetProperty(entity.StartDate, value, entity, (e, v) => e.StartDate = v);
    }

    public Document? ProductionOrderDocument
    {
        get => entity.ProductionOrderDocument;
        set => SetProperty(entity.ProductionOrderDocument, value, entity, (e, v) => e.ProductionOrderDocument = v);
    }

    public ProductionRunProduct GetEntity()
    {
        entity.Lanes = [.. Lanes];
        return entity;
    }
}
