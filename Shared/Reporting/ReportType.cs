namespace Reporting;

/// <summary>
/// A kind of report; Id also names the data sets its templates are filled with.
/// </summary>
public class ReportType
{
    public required string Id { get; init; }
    public required string Name { get; init; }
}
