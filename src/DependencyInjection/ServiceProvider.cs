/*
 * Resolves registrations that are grouped by service type when the provider is constructed.
 * GetService returns the provider itself for IServiceProvider, builds a typed array for an
 * unregistered IEnumerable<T>, and otherwise resolves the last registration for the type.
 * Singletons are created once for each service type and registration index under a reader-writer
 * lock, then cached until Dispose. Transients are created on every call, and scoped registrations
 * throw. Objects come from a fixed instance, from a factory called with this provider, or from
 * constructor injection through ActivatorUtilities.
 */
using System.Runtime.CompilerServices;

namespace ObleNia.DependencyInjection;

/// <summary>
/// Service provider implementation that resolves services based on their lifetime.
/// </summary>
internal sealed class ServiceProvider : IServiceProvider, IDisposable
{
    /// <summary>
    /// GroupBy keeps the order of the source, so each array is in registration order and its last
    /// element is the latest registration.
    /// </summary>
    private readonly Dictionary<Type, ServiceDescriptor[]> _services;
    /// <summary>
    /// Keyed by service type and registration position, so each singleton registration has its
    /// own cached instance.
    /// </summary>
    private readonly Dictionary<(Type, int), object> _singletonInstances;
    /// <summary>
    /// Recursion support is needed because a singleton is created while the write lock is held.
    /// Constructor injection can then resolve another singleton on the same thread and re-enter the
    /// lock.
    /// </summary>
    private readonly ReaderWriterLockSlim _lock;
    private readonly ServiceProviderOptions _options;
    /// <summary>
    /// GetService checks this flag first, so any resolution after Dispose throws
    /// ObjectDisposedException.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Initializes a new instance of the ServiceProvider class.
    /// </summary>
    /// <param name="serviceDescriptors">The service descriptors.</param>
    /// <param name="options">The service provider options.</param>
    public ServiceProvider(IEnumerable<ServiceDescriptor> serviceDescriptors, ServiceProviderOptions options)
    {
        _options = options;
        _singletonInstances = new Dictionary<(Type, int), object>();
        _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        // Build dictionary of service descriptors
        _services = serviceDescriptors
            .GroupBy(d => d.ServiceType)
            .ToDictionary(g => g.Key, g => g.ToArray());
    }

    /// <summary>
    /// Disposes the service provider and disposes singleton services.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
            return;

        _disposed = true;

        // Dispose singleton instances
        foreach (var instance in _singletonInstances.Values)
        {
            // Only cached singletons that implement IDisposable are disposed. Transients are never
            // tracked, and an instance registration joins the cache only after it has been
            // resolved once.
            if (instance is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }

        _singletonInstances.Clear();
        // The lock is disposed last, after the cache has been emptied.
        _lock.Dispose();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public object? GetService(Type serviceType)
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(nameof(ServiceProvider));
        }

        if (serviceType == typeof(IServiceProvider))
        {
            return this;
        }

        // IEnumerable<T> with no registration of its own gathers every registration of T, in
        // registration order.
        if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
            && !_services.ContainsKey(serviceType))
        {
            // For example, two IHostedService registrations give an IHostedService[2] resolved at
            // indexes 0 and 1. Index 1 matches the cache key that single resolution uses, so both
            // paths share that singleton.
            var itemType = serviceType.GenericTypeArguments[0];
            // With no registration of T, the result is an empty typed array, not null.
            var registrations = _services.GetValueOrDefault(itemType) ?? [];
            var items = Array.CreateInstance(itemType, registrations.Length);
            for (var i = 0; i < registrations.Length; i++)
            {
                items.SetValue(Resolve(registrations[i], i), i);
            }

            return items;
        }

        // An unregistered type gives null here; GetRequiredService turns that null into an
        // exception.
        if (!_services.TryGetValue(serviceType, out var descriptors) || descriptors.Length == 0)
        {
            return null;
        }

        return Resolve(descriptors[descriptors.Length - 1], descriptors.Length - 1); // Get the most recently registered
    }

    private object Resolve(ServiceDescriptor descriptor, int index)
    {
        // A scoped registration throws even on the IEnumerable path, so one scoped entry makes the
        // whole enumeration fail.
        return descriptor.Lifetime switch
        {
            ServiceLifetime.Singleton => GetSingleton(descriptor, index),
            ServiceLifetime.Transient => CreateInstance(descriptor),
            ServiceLifetime.Scoped => throw new NotSupportedException("Scoped services require a scope"),
            _ => throw new InvalidOperationException($"Unknown service lifetime: {descriptor.Lifetime}")
        };
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public T GetRequiredService<T>() where T : class
    {
        var service = GetService<T>();
        if (service == null)
        {
            throw new InvalidOperationException($"Unable to resolve service for type '{typeof(T)}'");
        }
        return service;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public T? GetService<T>() where T : class
    {
        // The "as" cast returns null, without throwing, when the resolved object is not a T.
        return GetService(typeof(T)) as T;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IEnumerable<T> GetServices<T>() where T : class
    {
        var service = GetService<IEnumerable<T>>();
        return service ?? Array.Empty<T>();
    }

    private object GetSingleton(ServiceDescriptor descriptor, int index)
    {
        // First read: optimistic path
        _lock.EnterReadLock();
        try
        {
            // Under the shared read lock, concurrent callers can read a singleton that is already
            // cached.
            if (_singletonInstances.TryGetValue((descriptor.ServiceType, index), out var instance))
            {
                return instance;
            }
        }
        finally
        {
            _lock.ExitReadLock();
        }

        // Second write: double-check under write lock
        _lock.EnterWriteLock();
        try
        {
            // Another thread may have created the instance between the release of the read lock
            // and the entry into the write lock. Checking again keeps a second instance from being
            // created.
            if (_singletonInstances.TryGetValue((descriptor.ServiceType, index), out var existingInstance))
            {
                return existingInstance;
            }

            // The factory or constructor runs while the write lock is held, so creating a
            // singleton blocks every other singleton lookup until it finishes.
            var newInstance = CreateInstance(descriptor);
            _singletonInstances[(descriptor.ServiceType, index)] = newInstance;
            return newInstance;
        }
        finally
        {
            _lock.ExitWriteLock();
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private object CreateInstance(ServiceDescriptor descriptor)
    {
        // The sources are checked in a fixed order, instance then factory then type, so an
        // instance descriptor is never rebuilt from its ImplementationType.
        if (descriptor.ImplementationInstance != null)
        {
            return descriptor.ImplementationInstance;
        }

        if (descriptor.ImplementationFactory != null)
        {
            return descriptor.ImplementationFactory(this);
        }

        if (descriptor.ImplementationType != null)
        {
            return ActivatorUtilities.CreateInstance(this, descriptor.ImplementationType);
        }

        throw new InvalidOperationException($"Unable to resolve service for type '{descriptor.ServiceType}'");
    }
}
