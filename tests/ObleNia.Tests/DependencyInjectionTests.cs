/*
 * Checks the library's own service container: registrations on a ServiceCollection are built into
 * a provider and resolved according to their lifetime. The nested types are small fixtures.
 * Greeting takes an IGreeter and the shared Counter through its constructor, so its Text shows
 * both which greeter was injected and how many Greetings have been built. Each test builds its own
 * collection and provider, so no state crosses tests.
 */
using ObleNia.DependencyInjection;
using ObleNia.Hosting;

namespace ObleNia.Tests;

public class DependencyInjectionTests
{
    public interface IGreeter { string Greet(); }

    public sealed class Greeter : IGreeter, IDisposable
    {
        public bool Disposed { get; private set; }
        public string Greet() => "hello";
        public void Dispose() => Disposed = true;
    }

    public sealed class LoudGreeter : IGreeter
    {
        public string Greet() => "HELLO";
    }

    public sealed class Counter
    {
        public int Next;
    }

    /// <summary>
    /// Text is computed once at construction, so each new Greeting increments the shared counter
    /// exactly once; with a transient registration the texts run #1, #2 and so on.
    /// </summary>
    public sealed class Greeting(IGreeter greeter, Counter counter)
    {
        public string Text { get; } = $"{greeter.Greet()} #{++counter.Next}";
    }

    public sealed class Worker : BackgroundService
    {
        protected override Task ExecuteAsync(CancellationToken stoppingToken) => Task.CompletedTask;
    }

    [Fact]
    public void Registrations_resolve_by_lifetime_with_constructor_injection()
    {
        var counter = new Counter();
        var services = new ServiceCollection();
        services.AddSingleton<IGreeter, Greeter>();
        services.AddSingleton(counter);
        services.AddTransient<Greeting>();
        services.AddTransient<Func<int>>(_ => () => 42);

        var provider = services.BuildServiceProvider();

        // A singleton registration hands out the same instance whether it is resolved through
        // GetRequiredService or GetService.
        Assert.Same(provider.GetRequiredService<IGreeter>(), provider.GetService<IGreeter>());
        Assert.Equal("hello #1", provider.GetRequiredService<Greeting>().Text);
        Assert.Equal("hello #2", provider.GetRequiredService<Greeting>().Text);
        Assert.Equal(42, provider.GetRequiredService<Func<int>>()());
        // LoudGreeter is never registered here, so GetService returns null while
        // GetRequiredService throws InvalidOperationException.
        Assert.Null(provider.GetService<LoudGreeter>());
        Assert.Throws<InvalidOperationException>(() => provider.GetRequiredService<LoudGreeter>());
    }

    [Fact]
    public void Several_registrations_of_one_service_are_all_returned_and_the_last_wins()
    {
        var services = new ServiceCollection();
        services.AddSingleton<IGreeter, Greeter>();
        services.AddSingleton<IGreeter, LoudGreeter>();
        services.AddHostedService<Worker>();
        services.AddHostedService<Worker>();

        var provider = services.BuildServiceProvider();

        // Both IGreeter registrations are returned in registration order, while a single
        // resolution picks the last one registered.
        Assert.Equal(["hello", "HELLO"], provider.GetServices<IGreeter>().Select(g => g.Greet()));
        Assert.Equal("HELLO", provider.GetRequiredService<IGreeter>().Greet());
        var workers = provider.GetServices<IHostedService>().ToList();
        Assert.Equal(2, workers.Count);
        // Two AddHostedService calls for the same type yield two distinct instances, and a type
        // with no registrations gives an empty sequence rather than null.
        Assert.NotSame(workers[0], workers[1]);
        Assert.Empty(provider.GetServices<Counter>());
    }

    [Fact]
    public void Disposing_the_provider_disposes_its_singletons()
    {
        var services = new ServiceCollection();
        services.AddSingleton<IGreeter, Greeter>();
        services.AddScoped<Counter>();
        var provider = services.BuildServiceProvider();
        var greeter = (Greeter)provider.GetRequiredService<IGreeter>();

        // A scoped service resolved from the root provider is expected to throw
        // NotSupportedException instead of being created.
        Assert.Throws<NotSupportedException>(() => provider.GetService<Counter>());
        ((IDisposable)provider).Dispose();

        Assert.True(greeter.Disposed);
        // Once disposed, the provider refuses further resolution, even of a singleton it already
        // built.
        Assert.Throws<ObjectDisposedException>(() => provider.GetService<IGreeter>());
    }
}
