// Stand-in for the ThrottleDebounce package, which NuGet does not serve here: only the members the
// code calls, written from their callers.
namespace ThrottleDebounce;

/// <summary>
/// A debounced function: each <see cref="Invoke"/> restarts the wait, and the function runs once
/// the wait passes with no newer call. Safe to call from any thread.
/// </summary>
/// <typeparam name="TResult">What the wrapped function returns.</typeparam>
public sealed class RateLimitedFunc<TResult>
{
    private readonly Func<TResult> _func;
    private readonly TimeSpan _wait;
    private readonly Lock _lock = new();
    private readonly Timer _timer;
    private TResult? _lastResult;

    internal RateLimitedFunc(Func<TResult> func, TimeSpan wait)
    {
        _func = func;
        _wait = wait;
        _timer = new Timer(_ => Run(), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }

    /// <summary>
    /// Restarts the wait; the function runs on a thread-pool thread once the wait passes with no
    /// newer call. Does not wait for that run.
    /// </summary>
    /// <returns>
    /// The result of the function's latest finished run, or <c>default</c> (null) before its first
    /// run.
    /// </returns>
    public TResult? Invoke()
    {
        lock (_lock)
        {
            _timer.Change(_wait, Timeout.InfiniteTimeSpan);
            return _lastResult;
        }
    }

    /// <summary>
    /// Runs the function outside the lock (so it may itself call <see cref="Invoke"/>) and keeps its
    /// result. An exception the function throws is not caught, as with any timer callback.
    /// </summary>
    private void Run()
    {
        var result = _func();

        lock (_lock)
        {
            _lastResult = result;
        }
    }
}
