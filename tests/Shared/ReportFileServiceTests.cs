/*
 * Checks ReportFileService on a temporary folder where each report type is a subfolder of .repx
 * files, and a file's Id is its type and file name. The first test follows listing, duplication
 * and deletion and the events these publish. The second checks that an update replaces the stored
 * content.
 */
using Reporting;
using Reporting.Services;
using Shared.Events;

namespace Shared.Tests.Shared;

public class ReportFileServiceTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task ListsInternalFilesFirstThenDuplicatesAndDeletes()
    {
        Directory.CreateDirectory(Path.Combine(_folder, "documents"));
        // Written straight to disk rather than through the service, so it publishes no event; the
        // listing still shows it first.
        File.WriteAllText(Path.Combine(_folder, "documents", "_Guia.repx"), "modelo");
        var events = new EntityEventStore();
        var changes = new List<EntityChangedEvent<ReportFile>>();
        events.RegisterHandler<EntityChangedEvent<ReportFile>>(changes.Add);
        var service = new ReportFileService(_folder, events);

        var added = await service.AddAsync(new ReportFile { Name = "Fatura", ReportTypeId = "documents" });
        // A name given without an extension is stored with .repx appended.
        Assert.Equal(["_Guia.repx", "Fatura.repx"], (await service.GetAllAsync(false)).Select(r => r.Name));

        var copy = await service.DuplicateAsync("documents/_Guia.repx", "GuiaCopia");
        Assert.Equal(("documents/GuiaCopia.repx", false), (copy.Id, copy.IsInternal));
        Assert.Equal("modelo"u8.ToArray(), (await service.FindByIdAsync(copy.Id, true))!.Content);

        await service.DeleteAsync(added);
        Assert.Null(await service.FindByIdAsync(added.Id, false));
        Assert.Equal(["_Guia.repx", "GuiaCopia.repx"], (await service.GetAllAsync(false)).Select(r => r.Name));

        // Adding and duplicating each publish a created event, and deleting publishes a plain
        // EntityChangedEvent. All three are caught because the handler is registered for the base
        // type.
        Assert.Equal([typeof(EntityCreatedEvent<ReportFile>), typeof(EntityCreatedEvent<ReportFile>), typeof(EntityChangedEvent<ReportFile>)], changes.Select(c => c.GetType()));
        // Adding a name that already exists on disk throws IOException instead of overwriting the
        // file.
        await Assert.ThrowsAsync<IOException>(() => service.AddAsync(new ReportFile { Name = "GuiaCopia", ReportTypeId = "documents" }));
    }

    [Fact]
    public async Task UpdateStoresTheContent()
    {
        var service = new ReportFileService(_folder, new EntityEventStore());
        var added = await service.AddAsync(new ReportFile { Name = "Palete.repx", ReportTypeId = "palletlabels", Content = "longo conteúdo"u8.ToArray() });

        // The new content is shorter than the old, so the check shows the stored file is replaced
        // whole, with no old bytes left behind.
        added.Content = "novo"u8.ToArray();
        await service.UpdateAsync(added);

        Assert.Equal("novo"u8.ToArray(), (await service.FindByIdAsync(added.Id, true))!.Content);
    }
}
