using System.Runtime.CompilerServices;
using ObleNia.DependencyInjection;

namespace ObleNia.Hosting;

/// <summary>
/// Provides extension methods for IServiceCollection.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Adds a singleton service of the type specified.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IServiceCollection AddSingleton<TService>(this IServiceCollection services)
        where TService : class
    {
        // The type is registered as both the service and its implementation, so the container must
        // be able to construct TService itself.
        services.Add(new ServiceDescriptor(typeof(TService), typeof(TService), ServiceLifetime.Singleton));
        return services;
    }

    /// <summary>
    /// Adds a singleton service of the type specified with an implementation type.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IServiceCollection AddSingleton<TService, TImplementation>(this IServiceCollection services)
        where TService : class
        where TImplementation : class, TService
    {
        // The constraints ensure at compile time that TImplementation can be assigned to TService.
        services.Add(new ServiceDescriptor(typeof(TService), typeof(TImplementation), ServiceLifetime.Singleton));
        return services;
    }

    /// <summary>
    /// Adds a singleton service with an existing instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IServiceCollection AddSingleton<TService>(this IServiceCollection services, TService instance)
        where TService : class
    {
        // Instance registrations are always singletons; the same object is returned for every
        // resolution.
        services.Add(new ServiceDescriptor(typeof(TService), instance));
        return services;
    }

    /// <summary>
    /// Adds a transient service of the type specified.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IServiceCollection AddTransient<TService>(this IServiceCollection services)
        where TService : class
    {
        // Every resolution produces a new instance of TService.
        services.Add(new ServiceDescriptor(typeof(TService), typeof(TService), ServiceLifetime.Transient));
        return services;
    }

    /// <summary>
    /// Adds a transient service of the type specified with an implementation type.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IServiceCollection AddTransient<TService, TImplementation>(this IServiceCollection services)
        where TService : class
        where TImplementation : class, TService
    {
        // Each call adds a descriptor without checking for an existing registration of the same
        // service type.
        services.Add(new ServiceDescriptor(typeof(TService), typeof(TImplementation), ServiceLifetime.Transient));
        return services;
    }
}
