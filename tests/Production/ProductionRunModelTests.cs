/*
 * Checks ProductionRunModel, the editable wrapper around a ProductionRun entity. It covers lane
 * outputs built from the run's products, batch and packing centre, the current batch chosen by its
 * missing end time, and edits to products, supplies and batches being written back by GetEntity.
 * The last test checks that child PropertyChanged events are forwarded only while the child is
 * still in the run. The helpers give every product the same grade, size, packaging and batch
 * dates, so the lane-output fields can be compared value by value.
 */
using System.ComponentModel;
using Shared.Common.Models;
using Shared.Data.Entities;

namespace Shared.Tests.Production;

public class ProductionRunModelTests
{
    /// <summary>
    /// Lanes are given as strings, and each production starts in the pending state with 360-unit
    /// packaging.
    /// </summary>
    private static ProductionRunProduct Production(string name, params string[] lanes) => new()
    {
        Product = new Product { Name = name, EggGrade = new EggGrade { Code = "A" }, EggSize = new EggSize { Code = "Bsu", Description = "barquinho Médio" } },
        ProductPackaging = new ProductPackaging { Quantity = 360, GTIN = "5601234000017" },
        ProductionState = new ProductionState { Code = "pending" },
        Lanes = [.. lanes],
    };

    private static ProductionBatch Batch(string code, DateTime? end = null) => new()
    {
        BatchCode = code,
        ProductionDate = new DateTime(2026, 12, 13),
        EndDateTime = end,
        TradeLotCode = "L26347",
        BestBeforeDate = new DateTime(2027, 1, 4),
    };

    [Fact]
    public void GetLaneOutputsGivesOneOutputPerLaneOfTheProductions()
    {
        var model = new ProductionRunModel(new ProductionRun
        {
            PackingCenterLocation = new Location { Code = "PT1234", Name = "Centro" },
            ProductionRunProducts = [Production("Ovos M", "2", "3"), Production("Ovos L", "x")],
            ProductionBatches = [Batch("LP-20261213-1")],
        });

        var outputs = model.GetLaneOutputs();

        // Lanes "2" and "3" of the first product give outputs. The product whose only lane is "x"
        // gives none, so a lane that does not parse as a number yields no output.
        Assert.Equal([2, 3], outputs.Select(o => o.Lane));
        // outputs[1] is lane 3 of Ovos M. Its fields come from the packing centre, the product's
        // grade and size, and the packaging quantity.
        var output = outputs[1];
        Assert.Equal(("PT1234", "Centro", "Ovos M", 360m, "A", "Bsu", "barquinho Médio"),
            (output.PackingCenterCode, output.PackingCenterName, output.ProductName, output.Quantity, output.EggGrade, output.EggSize, output.EggSizeDescription));
        // The lot code is the batch code, and the trade lot and both dates come from that same
        // batch.
        Assert.Equal(("LP-20261213-1", "L26347", new DateTime(2026, 12, 13), new DateTime(2027, 1, 4), "5601234000017"),
            (output.LotCode, output.TradeLotCode, output.PackingDate, output.BestBeforeDate, output.GTIN));
    }

    [Fact]
    public void CurrentProductionBatchIsTheOneNotEnded()
    {
        // LP-1 already has an end time, so LP-2 is the current batch.
        var model = new ProductionRunModel(new ProductionRun { ProductionBatches = [Batch("LP-1", DateTime.Now), Batch("LP-2")] });
        Assert.Equal("LP-2", model.CurrentProductionBatch!.BatchCode);

        // The current batch is worked out again on each read: ending it leaves none current, and
        // adding an open batch to the model's collection makes that one current.
        model.CurrentProductionBatch.EndDateTime = DateTime.Now;
        Assert.Null(model.CurrentProductionBatch);

        model.ProductionBatches.Add(new ProductionBatchModel(Batch("LP-3")));
        Assert.Equal("LP-3", model.CurrentProductionBatch!.BatchCode);
    }

    [Fact]
    public void GetEntityCarriesTheEditsBack()
    {
        var entity = new ProductionRun
        {
            ProductionRunProducts = [Production("Ovos M", "1", "2")],
            ProductionRunSupplies = [new ProductionRunSupply { Zones = ["Z1", "Z2"] }],
            ProductionBatches = [Batch("LP-1")],
        };
        var model = new ProductionRunModel(entity);
        var running = new ProductionState { Code = "inProgress" };

        model.ProductionRunProducts[0].ProductionState = running;
        model.ProductionRunProducts[0].Lanes.Remove("1");
        model.ProductionRunProducts.Add(new ProductionRunProductModel(Production("Ovos L", "1")));
        model.ProductionRunSupplies[0].IsNext = true;
        model.ProductionRunSupplies[0].Zones.Remove("Z2");
        model.CurrentProductionBatch!.TradeLotCode = "LF26347";

        // GetEntity is expected to return the entity it was built from. The added product is
        // appended, the removed lane and zone are gone, and the state, flag and trade lot edits
        // are applied.
        var saved = model.GetEntity();

        Assert.Same(entity, saved);
        Assert.Equal(["Ovos M", "Ovos L"], saved.ProductionRunProducts.Select(p => p.Product.Name));
        Assert.Same(running, saved.ProductionRunProducts[0].ProductionState);
        Assert.Equal(["2"], saved.ProductionRunProducts[0].Lanes);
        Assert.True(saved.ProductionRunSupplies[0].IsNext);
        Assert.Equal(["Z1"], saved.ProductionRunSupplies[0].Zones);
        Assert.Equal("LF26347", saved.ProductionBatches[0].TradeLotCode);
    }

    [Fact]
    public void ChildChangesAreRaisedWhileTheChildBelongsToTheRun()
    {
        var model = new ProductionRunModel(new ProductionRun { ProductionRunProducts = [Production("Ovos M")], ProductionRunSupplies = [new ProductionRunSupply()] });
        var raised = new List<(object? Sender, string? Property)>();
        model.ProductionRunProductPropertyChanged += (sender, e) => raised.Add((sender, e.PropertyName));
        model.ProductionRunSupplyPropertyChanged += (sender, e) => raised.Add((sender, e.PropertyName));
        var product = model.ProductionRunProducts[0];
        var supply = model.ProductionRunSupplies[0];
        var added = new ProductionRunProductModel(Production("Ovos L"));
        // A product added after construction must raise events too.
        model.ProductionRunProducts.Add(added);

        product.StartDate = DateTime.Now;
        added.StartDate = DateTime.Now;
        supply.SortOrder = 3;
        // After Clear, the removed product's change on the next line must not be raised. The
        // expected list holds only the three earlier changes, in that order.
        model.ProductionRunProducts.Clear();
        product.StartDate = null;

        Assert.Equal([(product, nameof(product.StartDate)), (added, nameof(added.StartDate)), (supply, nameof(supply.SortOrder))], raised);
    }
}
