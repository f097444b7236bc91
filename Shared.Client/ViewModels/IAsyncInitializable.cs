namespace Shared.Client.ViewModels;

/// <summary>
/// An object whose setup is asynchronous and runs once, when its view first needs it.
/// </summary>
public interface IAsyncInitializable
{
    Task EnsureInitializedAsync();
}
