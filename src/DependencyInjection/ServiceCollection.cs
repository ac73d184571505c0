/*
 * Registration list for the container. Each Add* helper wraps a service type, an implementation
 * type, a factory or an instance in a ServiceDescriptor with a lifetime, appends it, and returns
 * the collection for chaining. Adding never replaces an earlier entry. A later registration for
 * the same service type is the one single resolution returns, and all of them remain for
 * IEnumerable resolution. BuildServiceProvider passes the collected descriptors to a
 * ServiceProvider, which groups them by service type.
 */
using ObleNia.Hosting;
using System.Runtime.CompilerServices;

namespace ObleNia.DependencyInjection;

public sealed class ServiceCollection : List<ServiceDescriptor>, IServiceCollection
{
    /// <summary>
    /// The lock guards only the hiding Add below; the other inherited List members, such as Insert,
    /// Remove and the indexer, run without it.
    /// </summary>
    private readonly Lock _lock = new();

    /// <summary>
    /// The ServiceProvider builds its lookup from the descriptors once, in its constructor, so
    /// registrations added afterwards are not seen by that provider.
    /// </summary>
    public IServiceProvider BuildServiceProvider(ServiceProviderOptions? options = null)
    {
        return new ServiceProvider(
            this,
            options ?? ServiceProviderOptions.Default);
    }

    /// <summary>
    /// Because this method hides List.Add instead of overriding it, a call made through a
    /// List&lt;ServiceDescriptor&gt; reference goes to the base method and skips the lock.
    /// </summary>
    public new void Add(ServiceDescriptor item)
    {
        using (_lock.EnterScope())
        {
            base.Add(item);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IServiceCollection AddSingleton<TService>()
        where TService : class
    {
        Add(new ServiceDescriptor(typeof(TService), typeof(TService), ServiceLifetime.Singleton));
        return this;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IServiceCollection AddSingleton<TService, TImplementation>()
        where TService : class
        where TImplementation : class, TService
    {
        Add(new ServiceDescriptor(typeof(TService), typeof(TImplementation), ServiceLifetime.Singleton));
        return this;
    }

    /// <summary>
    /// An instance registration is always a singleton, and the ServiceDescriptor constructor throws
    /// if the instance is null.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IServiceCollection AddSingleton<TService>(TService instance)
        where TService : class
    {
        Add(new ServiceDescriptor(typeof(TService), instance));
        return this;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IServiceCollection AddSingleton<TService>(Func<IServiceProvider, TService> implementationFactory)
        where TService : class
    {
        ArgumentNullException.ThrowIfNull(implementationFactory);
        // The lambda turns the typed factory into the object-returning factory that
        // ServiceDescriptor stores. The "!" affects only nullability checks.
        Add(new ServiceDescriptor(typeof(TService), s => implementationFactory(s)!, ServiceLifetime.Singleton));
        return this;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IServiceCollection AddTransient<TService>()
        where TService : class
    {
        Add(new ServiceDescriptor(typeof(TService), typeof(TService), ServiceLifetime.Transient));
        return this;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IServiceCollection AddTransient<TService, TImplementation>()
        where TService : class
        where TImplementation : class, TService
    {
        Add(new ServiceDescriptor(typeof(TService), typeof(TImplementation), ServiceLifetime.Transient));
        return this;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IServiceCollection AddTransient<TService>(Func<IServiceProvider, TService> implementationFactory)
        where TService : class
    {
        ArgumentNullException.ThrowIfNull(implementationFactory);
        Add(new ServiceDescriptor(typeof(TService), s => implementationFactory(s)!, ServiceLifetime.Transient));
        return this;
    }

    /// <summary>
    /// Scoped registrations are accepted here, but the provider throws NotSupportedException
    /// whenever it resolves one.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IServiceCollection AddScoped<TService>()
        where TService : class
    {
        Add(new ServiceDescriptor(typeof(TService), typeof(TService), ServiceLifetime.Scoped));
        return this;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IServiceCollection AddScoped<TService, TImplementation>()
        where TService : class
        where TImplementation : class, TService
    {
        Add(new ServiceDescriptor(typeof(TService), typeof(TImplementation), ServiceLifetime.Scoped));
        return this;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IServiceCollection AddScoped<TService>(Func<IServiceProvider, TService> implementationFactory)
        where TService : class
    {
        ArgumentNullException.ThrowIfNull(implementationFactory);
        Add(new ServiceDescriptor(typeof(TService), s => implementationFactory(s)!, ServiceLifetime.Scoped));
        return this;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IServiceCollection AddHostedService<THostedService>()
        where THostedService : class, IHostedService
    {
        // Hosted services are registered as singletons under IHostedService, so several can
        // coexist and all of them are returned when IEnumerable<IHostedService> is resolved.
        AddSingleton<IHostedService, THostedService>();
        return this;
    }
}
