/*
 * Exercises the document, pallet-label, packaging-label and product-label printing services
 * against hand-written fakes. The company, document and product services return fixed objects,
 * ReportFileService keeps templates in a temporary folder, and a recording report manager captures
 * each Print call. That lets a test inspect the report, printer, copies and named data sets handed
 * over for printing. The constructor builds one document with two lines spread over two pallets,
 * and every test prints it, or alters it first and then prints it.
 */
using System.Collections;
using Microsoft.Extensions.DependencyInjection;
using Reporting;
using Reporting.Interfaces;
using Reporting.Services;
using Shared.Client.Services;
using Shared.Common.Dtos;
using Shared.Common.Dtos.Print;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DI.Infrastructure;
using Shared.Events;
using Shared.Interfaces;
using Shared.QR;

namespace Shared.Tests.Client;

/// <summary>
/// xUnit builds a new instance for each test, so every test gets its own temporary folder,
/// recording manager and document, and the static service locator is registered again each time.
/// </summary>
public class DocumentPrintingServiceTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    private readonly RecordingReportManager _reportManager = new();
    private readonly ReportFileService _reportFiles;
    private readonly Company _company = new() { Id = Guid.NewGuid() };
    private readonly Document _document;
    private readonly Product _eggsM = new() { Id = Guid.NewGuid(), Reference = "OVM", Name = "Ovos M" };
    private readonly Product _eggsL = new() { Id = Guid.NewGuid(), Reference = "OVL", Name = "Ovos L" };

    public DocumentPrintingServiceTests()
    {
        // ServiceLocator is static and shared by all code in the process. No report manager is
        // passed to the services' constructors, and the assertions read prints only from
        // _reportManager, so the services under test are expected to resolve IReportManager here.
        ServiceLocator.SetServiceProvider(new ServiceCollection().AddSingleton<IReportManager>(_reportManager).BuildServiceProvider());
        _reportFiles = new ReportFileService(_folder, new EntityEventStore());
        // Both pallets share series A. P2 receives allocations from both document lines, which the
        // handling-unit assertions further down rely on.
        var pallet1 = new HandlingUnit { LabelCode = "P1", SeriesCode = "A" };
        var pallet2 = new HandlingUnit { LabelCode = "P2", SeriesCode = "A" };
        _document = new Document
        {
            Id = Guid.NewGuid(),
            DocumentType = new DocumentType { Code = "EC" },
            DocumentStatus = new DocumentStatus { Code = "confirmed" },
            SeriesCode = "A",
            Number = 7,
            Barcode = "EC-A-7",
            OriginLocationName = "Centro",
            CustomerName = "Cliente",
            DocumentLines =
            [
                Line(_eggsM, 30, (pallet1, 20m, "L1"), (pallet2, 10m, "L1")),
                Line(_eggsL, 5, (pallet2, 5m, "L2")),
            ],
        };
    }

    /// <summary>
    /// Removes the temporary folder together with every template written into it.
    /// </summary>
    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>
    /// Each allocation tuple becomes one DocumentLineAllocation, and a null pallet gives an
    /// allocation with no destination handling unit. Every line gets packaging of 360 per box, the
    /// figure the contained quantities are checked against.
    /// </summary>
    private static DocumentLine Line(Product product, decimal quantity, params (HandlingUnit? Pallet, decimal Quantity, string Lot)[] allocations) => new()
    {
        Product = product,
        ProductReference = product.Reference,
        Description = product.Name,
        ProductPackaging = new ProductPackaging { Name = "Caixa", Quantity = 360 },
        UOMAbbreviation = "CX",
        Quantity = quantity,
        DocumentLineAllocations = allocations.Select(a => new DocumentLineAllocation
        {
            DestinationHandlingUnit = a.Pallet,
            Quantity = a.Quantity,
            Lot = new Lot { Code = a.Lot, TradeLot = new TradeLot { Code = "T" + a.Lot } },
        }).ToList(),
    };

    /// <summary>
    /// A new service per call, but the fakes and the report file service are shared, so templates
    /// added through Template are found by it.
    /// </summary>
    private DocumentPrintingService Service() => new(new CompanyService(_company), new DocumentService(_document), _reportFiles);

    /// <summary>
    /// Adds a template record under the given report type and returns its Id, which the print
    /// methods take as the report id.
    /// </summary>
    private async Task<string> Template(string reportTypeId) =>
        (await _reportFiles.AddAsync(new ReportFile { Name = "Modelo", ReportTypeId = reportTypeId })).Id;

    [Fact]
    public async Task PrintDocumentMapsTheHeaderLinesAndHandlingUnits()
    {
        var reportId = await Template("documents");

        await Service().PrintDocument(_document.Id!.Value, "Impressora", reportId, 2);

        // Exactly one Print call is expected, with printer and copies passed through unchanged.
        var print = Assert.Single(_reportManager.Prints);
        Assert.Equal((reportId, "Impressora", 2), (print.ReportFile.Id, print.Printer, print.Copies));
        Assert.Same(_company, Assert.Single(print.Data["Company"].Cast<Company>()));
        // Without printQR the QRCodes data set is still present, but empty.
        Assert.Empty(print.Data["QRCodes"]);
        var dto = Assert.Single(print.Data["Document"].Cast<DocumentPrintDto>());
        Assert.Equal(("EC", "A", 7, "confirmed", "EC-A-7", "Centro", "Cliente"),
            (dto.DocumentTypeCode, dto.SeriesCode, dto.Number, dto.DocumentStatusCode, dto.Barcode, dto.OriginLocation.Name, dto.Customer.Name));
        // Lines keep the document's order, and the first line's handling units follow its
        // allocation order: P1 with 20, then P2 with 10.
        Assert.Equal(["OVM", "OVL"], dto.DocumentLines.Select(l => l.Product.Reference));
        Assert.Equal([30m, 5m], dto.DocumentLines.Select(l => l.Quantity));
        Assert.Equal(["P1", "P2"], dto.DocumentLines[0].HandlingUnits.Select(hu => hu.LabelCode));

        // Handling units are gathered across all lines without repeats: P2 appears once, though
        // both lines allocate to it.
        Assert.Equal(["P1", "P2"], dto.HandlingUnits.Select(hu => hu.LabelCode));
        var pallet2 = dto.HandlingUnits[1];
        Assert.Equal(["Ovos M", "Ovos L"], pallet2.HandlingUnitProducts.Select(p => p.Product.Name));
        Assert.Equal(["L1", "L2"], pallet2.HandlingUnitProducts.Select(p => p.Lot.Code));
        Assert.Equal(["TL1", "TL2"], pallet2.HandlingUnitProducts.Select(p => p.Lot.TradeLotCode));
        // The figures equal allocation quantity times packaging quantity: 10 × 360 = 3600 for the
        // M eggs and 5 × 360 = 1800 for the L eggs on pallet P2.
        Assert.Equal([3600m, 1800m], pallet2.HandlingUnitProducts.Select(p => p.ContainedQuantity));
        // The handling unit refers back to the very DTO instance that was printed.
        Assert.Same(dto, pallet2.OriginDocument);
    }

    [Fact]
    public async Task PrintDocumentWithQRAddsTheDocumentsQRParts()
    {
        // Only the document's barcode is looked for, in the text of all parts joined, since it may
        // be split across part boundaries.
        await Service().PrintDocument(_document.Id!.Value, "Impressora", await Template("documents"), 1, printQR: true);

        var parts = Assert.Single(_reportManager.Prints).Data["QRCodes"].Cast<QRCodePart>().ToList();
        Assert.NotEmpty(parts);
        Assert.Contains("EC-A-7", string.Concat(parts.Select(p => p.Text)));
    }

    [Fact]
    public async Task PrintPalletLabelsPrintsOneLabelPerHandlingUnit()
    {
        await Service().PrintPalletLabels(_document.Id!.Value, "Zebra", await Template("palletlabels"), 1);

        // One Print call carries all labels in a single data set, one entry per distinct pallet.
        var labels = Assert.Single(_reportManager.Prints).Data["PalletLabel"].Cast<HandlingUnitPrintDto>();
        Assert.Equal(["P1", "P2"], labels.Select(l => l.LabelCode));
    }

    [Fact]
    public async Task PrintPalletLabelsPrintsNothingWithoutHandlingUnits()
    {
        // A single allocation with no pallet leaves nothing to label. The expectation is no Print
        // call at all, rather than a print with an empty data set.
        _document.DocumentLines = [Line(_eggsM, 30, (null, 30m, "L1"))];

        await Service().PrintPalletLabels(_document.Id!.Value, "Zebra", await Template("palletlabels"), 1);

        Assert.Empty(_reportManager.Prints);
    }

    [Fact]
    public async Task PrintPackagingLabelPrintsTheGivenLabel()
    {
        var label = new PackagingLabelDto
        {
            ProductName = "Ovos M", PackingCenterCode = "PT", PackingCenterName = "Centro", EggGradeCode = "A",
            SizesCode = "M", SizesDescription = "Médio", PackingDate = DateTime.Today, BestBeforeDate = DateTime.Today,
            LotCode = "L1", TradeLotCode = "T1", Quantity = 360, Gtin = "5601234000017",
        };

        await Service().PrintPackagingLabel(label, "Zebra", await Template("packaginglabels"), 3);

        var print = Assert.Single(_reportManager.Prints);
        // The label object given is passed through as the only item of the data set, not copied or
        // rebuilt.
        Assert.Same(label, Assert.Single(print.Data["PackagingLabel"].Cast<PackagingLabelDto>()));
        Assert.Equal(3, print.Copies);
    }

    [Fact]
    public async Task PrintLabelsPrintsTheProductsFound()
    {
        // The product fake returns only products whose ids are in the filter, so the random second
        // id matches nothing and is dropped.
        var service = new ProductPrintingService(new CompanyService(_company), new ProductService([_eggsM, _eggsL]), _reportFiles);

        await service.PrintLabels([_eggsL.Id!.Value, Guid.NewGuid()], "Zebra", await Template("productlabellist"), 1);

        Assert.Same(_eggsL, Assert.Single(Assert.Single(_reportManager.Prints).Data["ProductLabels"].Cast<Product>()));
    }

    [Fact]
    public async Task UnknownReportOrDocumentFails()
    {
        var reportId = await Template("documents");

        // Assert.ThrowsAsync matches the exact type, so both failures must throw a plain
        // Exception, not a subclass.
        var unknownReport = await Assert.ThrowsAsync<Exception>(() => Service().PrintDocument(_document.Id!.Value, "Impressora", "documents/Outro.repx", 1));
        var unknownDocument = await Assert.ThrowsAsync<Exception>(() => Service().PrintPalletLabels(Guid.NewGuid(), "Impressora", reportId, 1));

        // The messages are checked word for word, including the report id as it was passed in.
        Assert.Equal("Relatório documents/Outro.repx não encontrado", unknownReport.Message);
        Assert.Equal("Documento não encontrado", unknownDocument.Message);
        // Neither failure reaches the report manager.
        Assert.Empty(_reportManager.Prints);
    }

    /// <summary>
    /// Records every Print call instead of printing. Design is not used by these tests and throws.
    /// </summary>
    private class RecordingReportManager : IReportManager
    {
        public List<(ReportFile ReportFile, string Printer, int Copies, Dictionary<string, IEnumerable> Data)> Prints { get; } = [];

        public Task Print(ReportFile reportFile, string printer, int copies, Dictionary<string, IEnumerable> data)
        {
            Prints.Add((reportFile, printer, copies, data));
            return Task.CompletedTask;
        }

        public Task Design(ReportFile reportFile, Dictionary<string, IEnumerable> data, Func<ReportFile, Task> onSave, bool readOnly) => throw new NotSupportedException();
    }

    private class CompanyService(Company company) : ICompanyService
    {
        public Task<Company> GetAsync() => Task.FromResult(company);
    }

    private class DocumentService(Document document) : IDocumentService
    {
        /// <summary>
        /// Only FindByIdAsync honours the id; GetDocumentWithRelatedList returns the one document
        /// for any id.
        /// </summary>
        public Task<Document?> FindByIdAsync(Guid id, string[]? includes = null) => Task.FromResult(document.Id == id ? document : null);
        public Task<List<Document>?> GetDocumentWithRelatedList(Guid id, string[]? includes = null) => Task.FromResult<List<Document>?>([document]);
        public Task<List<Document>> GetAllAsync(DocumentFilter filter, string[]? includes = null) => throw new NotSupportedException();
        public Task<Document> SaveDocumentAsync(Document saved) => throw new NotSupportedException();
        public Task SetDocumentStatusAsync(Guid id, string documentStatusCode) => throw new NotSupportedException();
    }

    private class ProductService(List<Product> products) : IProductService
    {
        /// <summary>
        /// filter.Ids is dereferenced with the null-forgiving operator, so a filter without ids
        /// throws here.
        /// </summary>
        public Task<List<Product>> GetAllAsync(ProductFilter filter, string[]? includes = null) =>
            Task.FromResult(products.Where(p => filter.Ids!.Contains(p.Id!.Value)).ToList());
    }
}
