namespace Reporting;

/// <summary>
/// A report template. Id is "{ReportTypeId}/{Name}"; a Name starting with '_' marks a built-in
/// (internal) template. Content is only loaded when asked for.
/// </summary>
public class ReportFile
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string ReportTypeId { get; set; } = string.Empty;
    public bool IsInternal { get; set; }
    public byte[]? Content { get; set; }
}
