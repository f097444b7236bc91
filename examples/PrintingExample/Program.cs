// Prints a document with its QR parts, its pallet labels, a packaging label and product labels
// through the printing services, handing in small in-memory services and the report engine's
// stand-in, which writes each print as a JSON file.
using Microsoft.Extensions.DependencyInjection;
using Reporting;
using Reporting.Interfaces;
using Reporting.Services;
using ReportEngine;
using Shared.Client.Services;
using Shared.Common.Dtos;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DI.Infrastructure;
using Shared.Events;
using Shared.Interfaces;

var folder = Path.Combine(Path.GetTempPath(), "egg-packing-example");
if (Directory.Exists(folder))
{
    Directory.Delete(folder, true);
}
var outputFolder = Path.Combine(folder, "output");

ServiceLocator.SetServiceProvider(new ServiceCollection()
    .AddSingleton<IReportManager>(new ReportManager(outputFolder))
    .BuildServiceProvider());
var reportFiles = new ReportFileService(Path.Combine(folder, "reports"), new EntityEventStore());

var box = new ProductPackaging { Id = Guid.NewGuid(), Name = "Caixa 30x12", Quantity = 360, GTIN = "5601234000017" };
var eggsM = new Product { Id = Guid.NewGuid(), Reference = "OVM12", Name = "Ovos M embalagem 12" };
var eggsL = new Product { Id = Guid.NewGuid(), Reference = "OVL12", Name = "Ovos L embalagem 12" };
var pallets = new[] { new HandlingUnit { LabelCode = "PAL-0001", SeriesCode = "A" }, new HandlingUnit { LabelCode = "PAL-0002", SeriesCode = "A" } };

DocumentLine Line(Product product, params (HandlingUnit Pallet, decimal Quantity, string Lot)[] allocations) => new()
{
    ProductId = product.Id,
    Product = product,
    ProductReference = product.Reference,
    Description = product.Name,
    ProductPackaging = box,
    UOMName = "Caixa",
    UOMAbbreviation = "CX",
    UOMFactor = 1,
    Quantity = allocations.Sum(a => a.Quantity),
    DocumentLineAllocations = allocations.Select(a => new DocumentLineAllocation
    {
        Product = product,
        DestinationHandlingUnit = a.Pallet,
        Quantity = a.Quantity,
        UOMName = "Caixa",
        UOMAbbreviation = "CX",
        UOMFactor = 1,
        Lot = new Lot { Code = a.Lot, EggProducerCode = "0PT1234", LayDate = new DateTime(2026, 12, 7), BestBeforeDate = new DateTime(2027, 1, 4), TradeLot = new TradeLot { Code = "L1207" } },
    }).ToList(),
};

var document = new Document
{
    Id = Guid.NewGuid(),
    DocumentType = new DocumentType { Id = DocumentType.ECId, Code = "EC" },
    DocumentStatus = new DocumentStatus { Id = DocumentStatus.ConfirmedId, Code = "confirmed" },
    SeriesCode = "A",
    Number = 42,
    Barcode = "EC-A-42",
    Date = new DateTime(2026, 12, 13),
    OriginLocationName = "Centro de Classificação",
    DestinationLocationName = "Cliente Exemplo",
    CustomerName = "Mercearia Central",
    DocumentLines =
    [
        Line(eggsM, (pallets[0], 40, "LP-20261213-1"), (pallets[1], 20, "LP-20261213-1")),
        Line(eggsL, (pallets[1], 30, "LP-20261213-2")),
    ],
};

var company = new InMemoryCompanyService(new Company { Id = Guid.NewGuid() });
var documentPrinting = new DocumentPrintingService(company, new InMemoryDocumentService(document), reportFiles);
var productPrinting = new ProductPrintingService(company, new InMemoryProductService([eggsM, eggsL]), reportFiles);

var seen = new HashSet<string>();
void SayWhereWritten(string what)
{
    var written = Directory.GetFiles(outputFolder, "*.json", SearchOption.AllDirectories).Where(seen.Add).ToList();
    Console.WriteLine($"{what}: {(written.Count == 0 ? "nada impresso" : string.Join(", ", written))}");
}

async Task<string> Template(string name, string reportTypeId) =>
    (await reportFiles.AddAsync(new ReportFile { Name = name, ReportTypeId = reportTypeId })).Id;

await documentPrinting.PrintDocument(document.Id.Value, "Impressora Expedição", await Template("Guia", "documents"), 2, printQR: true);
SayWhereWritten("Documento com QR");

await documentPrinting.PrintPalletLabels(document.Id.Value, "Zebra Cais", await Template("Palete", "palletlabels"), 1);
SayWhereWritten("Etiquetas de palete");

await documentPrinting.PrintPackagingLabel(new PackagingLabelDto
{
    ProductName = eggsM.Name,
    PackingCenterCode = "PT 1234",
    PackingCenterName = "Centro de Classificação",
    EggGradeCode = "A",
    SizesCode = "M",
    SizesDescription = "Médio",
    PackingDate = new DateTime(2026, 12, 13),
    BestBeforeDate = new DateTime(2027, 1, 4),
    LotCode = "LP-20261213-1",
    TradeLotCode = "L1207",
    Quantity = 360,
    Gtin = box.GTIN,
}, "Zebra Linha 1", await Template("Embalagem", "packaginglabels"), 1);
SayWhereWritten("Etiqueta de embalagem");

await productPrinting.PrintLabels([eggsM.Id.Value, eggsL.Id.Value], "Zebra Loja", await Template("Produtos", "productlabellist"), 1);
SayWhereWritten("Etiquetas de produto");

class InMemoryCompanyService(Company company) : ICompanyService
{
    public Task<Company> GetAsync() => Task.FromResult(company);
}

class InMemoryDocumentService(Document document) : IDocumentService
{
    public Task<Document?> FindByIdAsync(Guid id, string[]? includes = null) => Task.FromResult(document.Id == id ? document : null);
    public Task<List<Document>> GetAllAsync(DocumentFilter filter, string[]? includes = null) => Task.FromResult(new List<Document> { document });
    public Task<List<Document>?> GetDocumentWithRelatedList(Guid id, string[]? includes = null) => Task.FromResult<List<Document>?>(document.Id == id ? [document] : []);
    public Task<Document> SaveDocumentAsync(Document saved) => Task.FromResult(saved);
    public Task SetDocumentStatusAsync(Guid id, string documentStatusCode) => Task.CompletedTask;
}

class InMemoryProductService(List<Product> products) : IProductService
{
    public Task<List<Product>> GetAllAsync(ProductFilter filter, string[]? includes = null) =>
        Task.FromResult(products.Where(p => filter.Ids is null || filter.Ids.Contains(p.Id!.Value)).ToList());
}
