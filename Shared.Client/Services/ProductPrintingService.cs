/*
 * Prints product labels. It loads the products whose ids are given through a ProductFilter,
 * resolves the report file by id, and sends the company record and the products as named data sets
 * to the report manager obtained from the ServiceLocator.
 */
using Microsoft.Extensions.Logging;
using Reporting;
using Reporting.Interfaces;
using Shared.Data.Filters;
using Shared.DI.Infrastructure;
using Shared.Interfaces;

namespace Shared.Client.Services;


public class ProductPrintingService
{
    private readonly ICompanyService _companyService;
    private readonly IProductService _productService;
    private readonly IReportFileService _reportFileService;

    public ProductPrintingService(ICompanyService companyService, IProductService productService, IReportFileService reportFileService)
    {
        _companyService = companyService;
        _productService = productService;
        _reportFileService = reportFileService;
    }
    
    public async Task PrintLabels(List<Guid> productIds, string printer, string reportId, int numCopies)
    {
        var productFilter = new ProductFilter
        {
            Ids = productIds,
        };
        // Products are queried before the report is checked, so a missing report throws only after
        // this query has run.
        var productsToPrint = await _productService.GetAllAsync(productFilter, null);

        var reportFile = await _reportFileService.FindByIdAsync(reportId, true);

        if (reportFile is null)
        {
            throw new Exception($"Relatório {reportId} não encontrado");
        }
        
        var reportManager = ServiceLocator.GetRequiredService<IReportManager>();
        var company = await _companyService.GetAsync();

        // The company is wrapped in a one-element array and the products are materialized with
        // ToArray, because each data set must be an IEnumerable; numCopies is passed to Print
        // unchanged.
        var printData = new Dictionary<string, System.Collections.IEnumerable>
        {
            { "Company", new[] { company } },
            { "ProductLabels", productsToPrint.ToArray() },
        };

        await reportManager.Print(reportFile, printer, numCopies, printData);
    }
}
