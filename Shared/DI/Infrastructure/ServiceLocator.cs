using Microsoft.Extensions.DependencyInjection;

namespace Shared.DI.Infrastructure;

/// <summary>
/// Gives the services registered at start-up to classes that are created without them, such as
/// windows and their view models.
/// </summary>
public static class ServiceLocator
{
    private static IServiceProvider? _serviceProvider;

    /// <summary>
    /// Called once at start-up with the application's service provider.
    /// </summary>
    public static void SetServiceProvider(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    /// <summary>
    /// Throws when the provider has not been set or holds no service of that type.
    /// </summary>
    public static T GetRequiredService<T>() where T : notnull
    {
        if (_serviceProvider is null)
        {
            throw new InvalidOperationException("ServiceLocator sem fornecedor de serviços");
        }

        return _serviceProvider.GetRequiredService<T>();
    }
}
