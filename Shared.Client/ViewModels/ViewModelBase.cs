/*
 * Base view model that runs a subclass's async setup once, then sets IsInitialized and clears
 * IsBusy, both raising change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Shared.Client.ViewModels;

public abstract partial class ViewModelBase : ObservableObject, IAsyncInitializable
{
    public bool IsInitialized { get => _isInitialized; private set => SetProperty(ref _isInitialized, value); }

    bool _isInitializing;
    bool _isInitialized;

    /// <summary>
    /// Starts true, so bound views show busy until initialization finishes.
    /// </summary>
    [ObservableProperty] bool isBusy = true ;

    public async Task EnsureInitializedAsync()
    { 
        // The flag is set before awaiting, so later calls return at once without waiting for the
        // first call to finish.
        if (_isInitializing)
            return;

        _isInitializing = true;

        await InitializeAsync();

        IsInitialized = true;
        IsBusy = false;
    }

    protected abstract Task InitializeAsync();
    
}
