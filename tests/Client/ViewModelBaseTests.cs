/*
 * Checks that a view model is busy before initialization, that EnsureInitializedAsync runs
 * InitializeAsync only on its first call, and that afterwards the model is initialized and no
 * longer busy.
 */
using Shared.Client.ViewModels;

namespace Shared.Tests.Client;

public class ViewModelBaseTests
{
    private class CountingViewModel : ViewModelBase
    {
        public int Initializations { get; private set; }

        protected override Task InitializeAsync()
        {
            Initializations++;
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task SetupRunsOnce()
    {
        var viewModel = new CountingViewModel();
        Assert.True(viewModel.IsBusy);

        await viewModel.EnsureInitializedAsync();
        await viewModel.EnsureInitializedAsync();

        Assert.Equal(1, viewModel.Initializations);
        Assert.True(viewModel.IsInitialized);
        Assert.False(viewModel.IsBusy);
    }
}
