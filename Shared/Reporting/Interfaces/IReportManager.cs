using System.Collections;

namespace Reporting.Interfaces;

/// <summary>
/// The report engine: fills a template with named data sets to print it, or opens its designer.
/// </summary>
public interface IReportManager
{
    Task Print(ReportFile reportFile, string printer, int copies, Dictionary<string, IEnumerable> data);

    /// <summary>
    /// Opens the designer on the template with sample data; onSave receives the edited template,
    /// and is never called when readOnly.
    /// </summary>
    Task Design(ReportFile reportFile, Dictionary<string, IEnumerable> data, Func<ReportFile, Task> onSave, bool readOnly);
}
