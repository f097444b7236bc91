using Reporting.Interfaces;
using Shared.Events;
using Shared.Events.Interfaces;

namespace Reporting.Services;

/// <summary>
/// Report templates stored as files: one subfolder of the reports folder per report type. A file
/// whose name starts with '_' is a built-in template. Every change is published as an
/// EntityChangedEvent of the file.
/// </summary>
public class ReportFileService : IReportFileService
{
    private const string DefaultExtension = ".repx";

    private readonly string _folder;
    private readonly IEntityEventStore _entityEventStore;

    public ReportFileService(string folder, IEntityEventStore entityEventStore)
    {
        _folder = folder;
        _entityEventStore = entityEventStore;
        Directory.CreateDirectory(folder);
    }

    /// <summary>
    /// Built-in templates first, then by name.
    /// </summary>
    public async Task<List<ReportFile>> GetAllAsync(bool includeContent)
    {
        var reportFiles = new List<ReportFile>();
        foreach (var typeFolder in Directory.GetDirectories(_folder))
        {
            foreach (var path in Directory.GetFiles(typeFolder))
            {
                reportFiles.Add(await ReadAsync(Path.GetFileName(typeFolder), Path.GetFileName(path), includeContent));
            }
        }

        return reportFiles
            .OrderBy(r => r.IsInternal ? 0 : 1)
            .ThenBy(r => r.Name)
            .ToList();
    }

    public async Task<ReportFile?> FindByIdAsync(string id, bool includeContent)
    {
        var (reportTypeId, name) = SplitId(id);
        if (!File.Exists(GetPath(reportTypeId, name)))
        {
            return null;
        }

        return await ReadAsync(reportTypeId, name, includeContent);
    }

    /// <summary>
    /// Creates the template file, empty unless the file brings content; a name without an
    /// extension gets ".repx". Fails when the type already has a file of that name.
    /// </summary>
    public async Task<ReportFile> AddAsync(ReportFile reportFile)
    {
        var name = Path.HasExtension(reportFile.Name) ? reportFile.Name : reportFile.Name + DefaultExtension;
        var added = await WriteAsync(reportFile.ReportTypeId, name, reportFile.Content ?? [], FileMode.CreateNew);
        _entityEventStore.Publish(new EntityCreatedEvent<ReportFile>(added));
        return added;
    }

    public async Task<ReportFile> UpdateAsync(ReportFile reportFile)
    {
        var (reportTypeId, name) = SplitId(reportFile.Id);
        var updated = await WriteAsync(reportTypeId, name, reportFile.Content ?? [], FileMode.Truncate);
        _entityEventStore.Publish(new EntityUpdatedEvent<ReportFile>(updated));
        return updated;
    }

    /// <summary>
    /// The copy keeps the original's extension when the new name has none.
    /// </summary>
    public async Task<ReportFile> DuplicateAsync(string id, string name)
    {
        var original = await FindByIdAsync(id, true) ?? throw new FileNotFoundException($"Relatório {id} não encontrado");
        var fileName = Path.HasExtension(name) ? name : name + Path.GetExtension(original.Name);
        var duplicate = await WriteAsync(original.ReportTypeId, fileName, original.Content!, FileMode.CreateNew);
        _entityEventStore.Publish(new EntityCreatedEvent<ReportFile>(duplicate));
        return duplicate;
    }

    public Task DeleteAsync(ReportFile reportFile)
    {
        var (reportTypeId, name) = SplitId(reportFile.Id);
        File.Delete(GetPath(reportTypeId, name));
        _entityEventStore.Publish(new EntityChangedEvent<ReportFile>(reportFile));
        return Task.CompletedTask;
    }

    private static (string ReportTypeId, string Name) SplitId(string id)
    {
        var separator = id.IndexOf('/');
        return separator < 0 ? (string.Empty, id) : (id[..separator], id[(separator + 1)..]);
    }

    private string GetPath(string reportTypeId, string name) => Path.Combine(_folder, reportTypeId, name);

    private async Task<ReportFile> ReadAsync(string reportTypeId, string name, bool includeContent) => new()
    {
        Id = $"{reportTypeId}/{name}",
        Name = name,
        ReportTypeId = reportTypeId,
        IsInternal = name.StartsWith('_'),
        Content = includeContent ? await File.ReadAllBytesAsync(GetPath(reportTypeId, name)) : null,
    };

    private async Task<ReportFile> WriteAsync(string reportTypeId, string name, byte[] content, FileMode mode)
    {
        Directory.CreateDirectory(Path.Combine(_folder, reportTypeId));
        await using (var stream = new FileStream(GetPath(reportTypeId, name), mode, FileAccess.Write))
        {
            await stream.WriteAsync(content);
        }

        return await ReadAsync(reportTypeId, name, false);
    }
}
