/*
 * Checks how EggSource derives its Id and its display text. The tests expect the Id to depend on
 * the source type, the producer code and one further key chosen by type: the location for an
 * internal source, the supplier for an external one. They also expect SupplierName to be the
 * location's name for an internal source, and Description to join the supplier's name and the
 * producer code for an external one.
 */
using Data.Entities.Models;
using Shared.Data.Entities;
using Shared.Data.Enums;

namespace Shared.Tests.Data;

public class EggSourceTests
{
    private static readonly Location Farm = new() { Id = Guid.NewGuid(), Name = "Quinta do Vale" };
    private static readonly Supplier Seller = new() { Id = Guid.NewGuid(), Name = "Ovos do Norte" };

    /// <summary>
    /// The production system is a new empty object in every call, so the tests vary only the type,
    /// location, supplier and producer code.
    /// </summary>
    private static EggSource Source(EggSourceTypeCode type, Location location, Supplier supplier, string code = "2PT1234") => new()
    {
        EggSourceTypeCode = type,
        EggProductionSystem = new EggProductionSystem(),
        Location = location,
        Supplier = supplier,
        EggProducerCode = code,
    };

    [Fact]
    public void SameTypeSourceAndCodeGiveTheSameId()
    {
        var first = Source(EggSourceTypeCode.External, Farm, Seller);
        // The second source has another location and a nameless supplier object that shares
        // Seller's Id. Equal Ids show that an external source keys on the supplier's Id, not on
        // the supplier object or the location.
        var second = Source(EggSourceTypeCode.External, new Location { Id = Guid.NewGuid() }, new Supplier { Id = Seller.Id });

        Assert.Equal(first.Id, second.Id);
        Assert.NotEqual(first.Id, Source(EggSourceTypeCode.External, Farm, Seller, "2PT9999").Id);
        Assert.NotEqual(first.Id, Source(EggSourceTypeCode.Internal, Farm, Seller).Id);
    }

    [Fact]
    public void InternalKeysOnTheLocationExternalOnTheSupplier()
    {
        var otherSupplier = new Supplier { Id = Guid.NewGuid(), Name = "Outro" };
        var otherLocation = new Location { Id = Guid.NewGuid(), Name = "Outra" };

        // For an internal source the supplier is ignored and the location decides; the next two
        // lines show the reverse for an external source.
        Assert.Equal(Source(EggSourceTypeCode.Internal, Farm, Seller).Id, Source(EggSourceTypeCode.Internal, Farm, otherSupplier).Id);
        Assert.NotEqual(Source(EggSourceTypeCode.Internal, Farm, Seller).Id, Source(EggSourceTypeCode.Internal, otherLocation, Seller).Id);
        Assert.Equal(Source(EggSourceTypeCode.External, Farm, Seller).Id, Source(EggSourceTypeCode.External, otherLocation, Seller).Id);
        Assert.NotEqual(Source(EggSourceTypeCode.External, Farm, Seller).Id, Source(EggSourceTypeCode.External, Farm, otherSupplier).Id);
    }

    [Fact]
    public void SupplierNameAndDescriptionFollowTheType()
    {
        var internalSource = Source(EggSourceTypeCode.Internal, Farm, Seller);
        var externalSource = Source(EggSourceTypeCode.External, Farm, Seller);

        Assert.Equal("Quinta do Vale", internalSource.SupplierName);
        Assert.Equal("Ovos do Norte, 2PT1234", externalSource.Description);
        // With a null supplier the name part is empty, leaving only the separator and the producer
        // code.
        Assert.Equal(", 2PT1234", Source(EggSourceTypeCode.External, Farm, null!).Description);
        // EggSourceType is expected to carry the code the source was built with.
        Assert.Equal(EggSourceTypeCode.External, externalSource.EggSourceType.Code);
    }
}
