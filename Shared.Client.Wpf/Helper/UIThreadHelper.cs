/*
 * Runs a delegate on the WPF dispatcher thread, calling it directly when the caller already has
 * access and otherwise passing it through the dispatcher, either blocking or awaitable.
 */
using System.Windows;
using Shared.Client.Interfaces;

namespace Shared.Client.Wpf.Helper;

/// <summary>
/// Runs work on the WPF application's dispatcher thread, at once when already there.
/// </summary>
public class UIThreadHelper : IUIThreadHelper
{
    public void RunOnUIThread(Action action)
    {
        var dispatcher = Application.Current.Dispatcher;
        if (dispatcher.CheckAccess())
        {
            action();
        }
        else
        {
            dispatcher.Invoke(action);
        }
    }

    public async Task RunOnUIThreadAsync(Func<Task> action)
    {
        var dispatcher = Application.Current.Dispatcher;
        if (dispatcher.CheckAccess())
        {
            await action();
        }
        else
        {
            // Unwrap makes the returned task finish when the action's own task does, not merely
            // when it has started on the dispatcher.
            await dispatcher.InvokeAsync(action).Task.Unwrap();
        }
    }
}
