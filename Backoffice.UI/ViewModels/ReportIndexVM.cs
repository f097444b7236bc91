/*
 * Lets the user browse report files grouped by report type and manage them through commands: add,
 * view, edit, duplicate, delete and refresh. On construction it loads types and files, then
 * selects the first type, and that selection change reloads the file list. RefreshReportFiles is
 * the shared reload path. It runs after each command that changes data, on every ReportFile change
 * event and on every type change. The file list is always filtered to SelectedReportType. All
 * ObservableCollection changes go through the UI thread helper. The SelectedReportFile value
 * decides which commands are enabled.
 */
namespace Backoffice.UI.ViewModels;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Backoffice.UI.Views.Dialogs;
using Reporting;
using Reporting.Interfaces;
using Reporting.Services;
using Shared.Client.Enums;
using Shared.Client.Interfaces;
using Shared.Common.Dtos;
using Shared.Common.Dtos.Print;
using Shared.Data.Entities;
using Shared.Events;
using Shared.Events.Interfaces;
using Shared.DI.Infrastructure;
using Shared.Interfaces;
using System.IO;

public partial class ReportIndexVM : ObservableObject
{
    public ObservableCollection<ReportType> ReportTypes { get; } = new ObservableCollection<ReportType>();
    public ObservableCollection<ReportFile> ReportFiles { get; } = new ObservableCollection<ReportFile>();

    readonly IEntityEventStore _entityEventStore;
    readonly IMessageDialogManager _messageDialogManager;
    readonly IReportFileService _reportFileService;
    readonly ReportTypeService _reportTypeService;
    readonly IReportManager _reportManager;
    readonly IUIThreadHelper _uiThreadHelper;

    public Window? Window { get; set; }
    public event Action? RequestClose;

    [ObservableProperty]
    ReportType selectedReportType;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ViewCommand))]
    [NotifyCanExecuteChangedFor(nameof(EditCommand))]
    [NotifyCanExecuteChangedFor(nameof(DuplicateCommand))]
    [NotifyCanExecuteChangedFor(nameof(DeleteCommand))]
    ReportFile selectedReportFile;

    public ReportIndexVM()
    {
        _entityEventStore = ServiceLocator.GetRequiredService<IEntityEventStore>();
        _messageDialogManager = ServiceLocator.GetRequiredService<IMessageDialogManager>();
        _reportFileService = ServiceLocator.GetRequiredService<IReportFileService>();
        _reportTypeService = ServiceLocator.GetRequiredService<ReportTypeService>();
        _reportManager = ServiceLocator.GetRequiredService<IReportManager>();
        _uiThreadHelper = ServiceLocator.GetRequiredService<IUIThreadHelper>();

        // Any ReportFile change reloads the list. The returned Task is not awaited.
        _entityEventStore.RegisterHandler<EntityChangedEvent<ReportFile>>(evt => RefreshReportFiles());

        // Not awaited, so the constructor returns before any data is loaded.
        _ = InitializeAsync();
    }
    private async Task InitializeAsync()
    {
        // At this point SelectedReportType is still null, so the file part of this refresh returns
        // at once. The file list is filled when the assignment below raises
        // OnSelectedReportTypeChanged.
        await RefreshDataAsync();
        if (ReportTypes.Any())
        {
            SelectedReportType = ReportTypes.First();
        }
    }

    private async Task RefreshDataAsync()
    {
        await Task.WhenAll(RefreshReportTypes(), RefreshReportFiles());
    }

    public async Task RefreshReportTypes()
    {
        // The fetch and the collection changes both run inside the UI-thread callback, so the
        // bound ReportTypes collection is only changed on the UI thread.
        await _uiThreadHelper.RunOnUIThreadAsync(async () =>
        {
            var types = await _reportTypeService.GetAllAsync();
            ReportTypes.Clear();
            foreach (var type in types)
            {
                ReportTypes.Add(type);
            }
        });
    }

    public async Task RefreshReportFiles()
    {
        // No type means nothing to filter by. The list keeps its current contents.
        if (SelectedReportType == null) return;

        var archivos = await _reportFileService.GetAllAsync(false);
        // For example, external "B" with internal "A" and "C" is ordered A, C, B.
        var typeReportFiles = archivos
            .Where(r => r.ReportTypeId == SelectedReportType.Id)
            .OrderBy(r => r.IsInternal ? 0 : 1) // internos primero
            .ThenBy(r => r.Name)                // luego alfabético
            .ToList();

        _uiThreadHelper.RunOnUIThread(() =>
        {
            ReportFiles.Clear();
            // SelectedReportType is checked again because the type may be cleared while the fetch
            // is awaited. In that case the list stays empty.
            if (SelectedReportType == null)
                return;

            foreach (var file in typeReportFiles)
            {
                ReportFiles.Add(file);
            }

            // The first file is picked only when nothing is selected, so an existing selection is
            // kept across reloads.
            if (SelectedReportFile == null && ReportFiles.Any())
            {
                SelectedReportFile = ReportFiles.First();
            }
        });
    }

    private string? PromptForNewName(string? defaultName = null)
    {
        // Owner ties the modal dialog to the hosting window when one is set.
        var dlg = new ReportNameDialog(defaultName) { Owner = Window };
        // Returns null when the dialog is cancelled or the entered name is blank, so callers only
        // need one check.
        return dlg.ShowDialog() != true || string.IsNullOrWhiteSpace(dlg.Result)
            ? null
            : dlg.Result;
    }

    /// <summary>
    /// Builds empty lists keyed by the data source name each report type expects, for use by the
    /// designer. An unknown type id shows a message and returns null, and View and Edit then stop.
    /// </summary>
    private Dictionary<string, IEnumerable> MakeSampleData(string reportTypeId)
    {
        var data = new Dictionary<string, IEnumerable>();

        switch (reportTypeId)
        {
            case "documents":
                data.Add("Document", new List<DocumentPrintDto>());
                break;

            case "palletlabels":
                data.Add("PalletLabel", new List<HandlingUnitPrintDto>());
                break;
            case "packaginglabels":
                data.Add("PackagingLabel", new List<PackagingLabelDto>());
                break;
            case "productlabels":
                data.Add("ProductLabel", new List<ProductPrintDto>());
                break;
            case "productlabellist":
                data.Add("ProductLabels", new List<ProductPrintDto>());
                break;
            default:
                _messageDialogManager.Show("Tipo de relatório desconhecido.", "");
                return null;
        }

        return data;
    }


    [RelayCommand]
    public async Task Add()
    {
        if (SelectedReportType == null)
        {
            return;
        }

        var name = PromptForNewName();
        if (string.IsNullOrWhiteSpace(name))
        {
            return;
        }

        // Only the name and type are set here. Every other field is left for the service to fill.
        var tempReportFile = new ReportFile
        {
            Name = name,
            ReportTypeId = SelectedReportType.Id,
        };

        await _reportFileService.AddAsync(tempReportFile);
        await RefreshReportFiles();
    }


    [RelayCommand(CanExecute = nameof(CanView))]
    protected async Task View()
    {
        if (SelectedReportFile == null)
        {
            return;
        }

        // The record is read again by id, not taken from the list. If it no longer exists, nothing
        // happens.
        var file = await _reportFileService.FindByIdAsync(SelectedReportFile.Id, true);
        if (file == null)
        {
            return;
        }
        var data = MakeSampleData(file.ReportTypeId);
        if (data == null)
        {
            return;
        }

        // The callback does nothing, so changes made in this designer session are not saved here.
        await _reportManager.Design(file, data, async reportFile =>
        {
            await Task.CompletedTask;
        }, true);
    }

    /// <summary>
    /// Only internal files can be viewed. CanEdit accepts only the opposite case, so any selected
    /// file enables exactly one of View and Edit.
    /// </summary>
    protected bool CanView()
    {
        if (SelectedReportFile == null)
        {
            return false;
        }
        if (!SelectedReportFile.IsInternal)
        {
            return false;
        }

        return true;
    }


    [RelayCommand(CanExecute = nameof(CanEdit))]
    protected async Task Edit()
    {
        if (SelectedReportFile == null)
        {
            return;
        }

        var file = await _reportFileService.FindByIdAsync(SelectedReportFile.Id, true);
        if (file == null)
        {
            return;
        }
        var data = MakeSampleData(file.ReportTypeId);
        if (data == null)
        {
            return;
        }

        // Save errors are caught and shown in a dialog, so a failed update does not propagate out
        // of Design.
        await _reportManager.Design(file, data, async reportFile =>
        {
            try
            {
                await _reportFileService.UpdateAsync(reportFile);
                _messageDialogManager.Show("Relatório guardado", "");
            }
            catch (Exception ex)
            {
                _messageDialogManager.Show("Erro ao guardar Relatório: " + ex.Message, "");
            }
        }, false);
    }

    /// <summary>
    /// Internal files are read-only here. They can be viewed or duplicated but not edited.
    /// </summary>
    protected bool CanEdit()
    {
        if (SelectedReportFile == null)
        {
            return false;
        }
        if (SelectedReportFile.IsInternal)
        {
            return false;
        }

        return true;
    }


    [RelayCommand(CanExecute = nameof(CanDuplicate))]
    public async Task Duplicate()
    {
        if (SelectedReportType == null)
        {
            return;
        }

        if (SelectedReportFile == null)
        {
            return;
        }

        // Leading underscores and the extension are dropped before the suffix is added. For
        // example, "_Invoice.frx" becomes "InvoiceCopia".
        string defaultName = Path.GetFileNameWithoutExtension(SelectedReportFile.Name.TrimStart('_')) + "Copia";
        var name = PromptForNewName(defaultName);
        if (string.IsNullOrWhiteSpace(name))
            return;

        await _reportFileService.DuplicateAsync(SelectedReportFile.Id, name);

        await RefreshReportFiles();
    }

    /// <summary>
    /// Unlike View, Edit and Delete, duplication is allowed for both internal and external files.
    /// </summary>
    protected bool CanDuplicate()
    {
        if (SelectedReportType == null)
        {
            return false;
        }

        if (SelectedReportFile == null)
        {
            return false;
        }

        return true;
    }


    [RelayCommand(CanExecute = nameof(CanDelete))]
    public async Task Delete()
    {
        if (SelectedReportFile == null)
        {
            return;
        }

        // Any answer other than Yes, including closing the dialog, cancels the delete.
        if (_messageDialogManager.Show("Tem a certeza que quer apagar este relatório?", "Confirmação", MessageDialogButton.YesNo, MessageDialogIcon.Question) != MessageDialogResult.Yes)
        {
            return;
        }

        await _reportFileService.DeleteAsync(SelectedReportFile);
        await RefreshReportFiles();
    }

    /// <summary>
    /// Internal files cannot be deleted. The rule is the same as CanEdit.
    /// </summary>
    protected bool CanDelete()
    {
        if (SelectedReportFile == null)
        {
            return false;
        }

        if (SelectedReportFile.IsInternal)
        {
            return false;
        }

        return true;
    }


    [RelayCommand]
    public async Task Refresh()
    {
        await RefreshReportFiles();
    }

    [RelayCommand]
    public void Close()
    {
        // Nothing happens if no listener is attached.
        RequestClose?.Invoke();
    }

    /// <summary>
    /// Reloads the list for the new type. SelectedReportFile is not cleared, so the first-file
    /// auto-selection in RefreshReportFiles only applies while nothing is selected.
    /// </summary>
    async partial void OnSelectedReportTypeChanged(ReportType oldValue, ReportType newValue)
    {
        await RefreshReportFiles();
    }
}
