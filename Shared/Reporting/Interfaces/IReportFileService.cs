namespace Reporting.Interfaces;

public interface IReportFileService
{
    Task<List<ReportFile>> GetAllAsync(bool includeContent);

    /// <summary>
    /// Null when no template has that id.
    /// </summary>
    Task<ReportFile?> FindByIdAsync(string id, bool includeContent);

    Task<ReportFile> AddAsync(ReportFile reportFile);

    /// <summary>
    /// Stores the template's content.
    /// </summary>
    Task<ReportFile> UpdateAsync(ReportFile reportFile);

    /// <summary>
    /// Copies the template under a new name in the same report type.
    /// </summary>
    Task<ReportFile> DuplicateAsync(string id, string name);

    Task DeleteAsync(ReportFile reportFile);
}
