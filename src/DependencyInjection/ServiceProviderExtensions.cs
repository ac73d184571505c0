/*
 * Generic helpers over any IServiceProvider. They cast the results of GetService with "as", so a
 * result of the wrong type counts as missing. GetRequiredService throws InvalidOperationException
 * when nothing usable comes back, and GetServices falls back to an empty array.
 */
using System.Runtime.CompilerServices;

namespace ObleNia.DependencyInjection;

/// <summary>
/// Extension methods for IServiceProvider.
/// </summary>
public static class ServiceProviderExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T GetRequiredService<T>(this IServiceProvider serviceProvider)
        where T : class
    {
        ArgumentNullException.ThrowIfNull(serviceProvider);
        
        var service = serviceProvider.GetService(typeof(T)) as T;
        if (service == null)
        {
            throw new InvalidOperationException($"Unable to resolve service for type '{typeof(T)}'");
        }
        return service;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T? GetService<T>(this IServiceProvider serviceProvider)
        where T : class
    {
        ArgumentNullException.ThrowIfNull(serviceProvider);
        
        return serviceProvider.GetService(typeof(T)) as T;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IEnumerable<T> GetServices<T>(this IServiceProvider serviceProvider)
        where T : class
    {
        ArgumentNullException.ThrowIfNull(serviceProvider);
        
        // The ServiceProvider in this library answers with a T[], which passes this cast; a
        // provider that returns null gives an empty array instead.
        var service = serviceProvider.GetService(typeof(IEnumerable<T>)) as IEnumerable<T>;
        return service ?? Array.Empty<T>();
    }
}
