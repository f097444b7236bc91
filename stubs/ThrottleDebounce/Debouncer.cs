// Stand-in for the ThrottleDebounce package, which NuGet does not serve here: only the members the
// code calls, written from their callers.
namespace ThrottleDebounce;

/// <summary>
/// Creates debounced wrappers of functions.
/// </summary>
public static class Debouncer
{
    /// <summary>
    /// Wraps <paramref name="func"/> so that it runs once, <paramref name="wait"/> after the last of
    /// a burst of <see cref="RateLimitedFunc{TResult}.Invoke"/> calls.
    /// </summary>
    /// <param name="func">The function to run.</param>
    /// <param name="wait">How long no newer call must arrive before the function runs.</param>
    public static RateLimitedFunc<TResult> Debounce<TResult>(Func<TResult> func, TimeSpan wait)
    {
        ArgumentNullException.ThrowIfNull(func);
        ArgumentOutOfRangeException.ThrowIfLessThan(wait, TimeSpan.Zero);
        return new RateLimitedFunc<TResult>(func, wait);
    }
}
