namespace Shared.Client.Interfaces;

/// <summary>
/// Runs work on the thread that owns the user interface, where bound collections may change.
/// </summary>
public interface IUIThreadHelper
{
    void RunOnUIThread(Action action);

    Task RunOnUIThreadAsync(Func<Task> action);
}
