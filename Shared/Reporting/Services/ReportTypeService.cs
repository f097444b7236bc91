namespace Reporting.Services;

/// <summary>
/// The report types the Backoffice knows; ReportIndexVM builds the sample data of each by Id.
/// </summary>
public class ReportTypeService
{
    private static readonly List<ReportType> ReportTypes =
    [
        new() { Id = "documents", Name = "Documentos" },
        new() { Id = "palletlabels", Name = "Etiquetas de palete" },
        new() { Id = "packaginglabels", Name = "Etiquetas de embalagem" },
        new() { Id = "productlabels", Name = "Etiquetas de produto" },
        new() { Id = "productlabellist", Name = "Lista de etiquetas de produto" },
    ];

    public Task<List<ReportType>> GetAllAsync() => Task.FromResult(ReportTypes.ToList());
}
