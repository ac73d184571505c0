/*
 * Tests how clients are configured, signed in, guarded and disposed. It covers configuration
 * checks and presets, the health check done during sign-in, error-handling callbacks with a
 * circuit breaker and a retry policy, and context values kept per key. It also covers disposal of
 * the client and of an injected HttpClient, and sending logs to a custom provider. Most tests
 * start a fresh server; tests that must control replies pass an HttpClient built on
 * AnsweringHandler, which answers each request with the given function. CapturedLogs collects log
 * lines for the logging test.
 */
using System.Collections.Concurrent;
using System.Net;
using ObleNia.Client;
using ObleNia.Configuration;
using ObleNia.Exceptions;
using ObleNia.Logging;
using static ObleNia.Tests.AnsweringHandler;

namespace ObleNia.Tests;

public class SetupTests
{
    [Fact]
    public async Task A_client_refuses_requests_before_sign_in()
    {
        var server = await StandInServer.StartAsync();
        // Constructed but never initialized, so every service call is refused with
        // InvalidOperationException.
        using var client = new BaseCalrezoClient(new CalrezoConfigurationBuilder().WithBaseUrl(server.BaseUrl).Build());

        await Assert.ThrowsAsync<InvalidOperationException>(() => client.Health.GetSystemHealthAsync());
    }

    [Fact]
    public async Task Sign_in_with_a_malformed_token_fails()
    {
        var server = await StandInServer.StartAsync();

        await Assert.ThrowsAsync<CalrezoInitializationException>(() => server.ClientAsync("not-a-jwt"));
    }

    [Fact]
    public async Task A_client_is_built_from_configuration_and_signs_in()
    {
        var server = await StandInServer.StartAsync();
        var initialized = 0;
        // Timeout, concurrency, retry count and a default header are all set to show that a fully
        // specified configuration still signs in; OnInitialized counts how often it fires.
        var configuration = new CalrezoConfigurationBuilder()
            .WithBaseUrl(server.BaseUrl)
            .WithTimeout(TimeSpan.FromSeconds(10))
            .WithMaxConcurrentRequests(2)
            .WithRetryPolicy(p => p.MaxRetries = 1)
            .WithDefaultHeader("X-Shop", "main")
            .OnInitialized(() => initialized++)
            .Build();
        await using var client = CalrezoClient.Create(configuration);

        await client.WithAuthenticationAsync(StandInServer.Jwt);
        var ping = await client.GetUnderlyingClient().Health.GetPingAsync();

        // Exactly one call shows the callback runs once, after sign-in.
        Assert.Equal(1, initialized);
        Assert.Equal("pong", ping.Message);
    }

    [Fact]
    public async Task The_presets_build_working_clients()
    {
        var server = await StandInServer.StartAsync();

        foreach (var preset in new[] { CalrezoConfiguration.Default, CalrezoConfiguration.HighThroughput, CalrezoConfiguration.Development })
        {
            // BaseUrl is set on each preset before a client is built from it.
            preset.BaseUrl = server.BaseUrl;
            await using var client = CalrezoClient.From(new BaseCalrezoClient(preset));
            await client.WithAuthenticationAsync(StandInServer.Jwt);

            Assert.Equal("healthy", (await client.GetUnderlyingClient().Health.GetSystemHealthAsync()).Status);
        }
    }

    [Fact]
    public void A_configuration_out_of_range_is_refused()
    {
        // An ftp scheme is refused, and so is a 500 ms timeout even with a valid URL. Zero
        // concurrency is refused when the client is built, while the builder refuses it on the
        // setter with ArgumentOutOfRangeException.
        Assert.Throws<ArgumentException>(() => new BaseCalrezoClient(new CalrezoConfiguration { BaseUrl = "ftp://shop.test" }));
        Assert.Throws<ArgumentException>(() => new BaseCalrezoClient(
            new CalrezoConfigurationBuilder().WithBaseUrl("http://127.0.0.1:1").WithTimeout(TimeSpan.FromMilliseconds(500)).Build()));
        Assert.Throws<ArgumentException>(() => new BaseCalrezoClient(new CalrezoConfiguration { MaxConcurrentRequests = 0 }));
        Assert.Throws<ArgumentOutOfRangeException>(() => new CalrezoConfigurationBuilder().WithMaxConcurrentRequests(0));
    }

    [Fact]
    public async Task Sign_in_fails_when_the_server_is_not_healthy()
    {
        // A 200 reply whose status is not healthy and a 503 reply both fail sign-in at the
        // HealthCheck step.
        foreach (var (status, body) in new[] { (HttpStatusCode.OK, """{"status":"degraded"}"""), (HttpStatusCode.ServiceUnavailable, "") })
        {
            using var client = new BaseCalrezoClient(
                new CalrezoConfiguration { BaseUrl = "http://127.0.0.1:1" },
                new HttpClient(new AnsweringHandler(_ => new HttpResponseMessage(status) { Content = new StringContent(body) })));

            var ex = await Assert.ThrowsAsync<CalrezoInitializationException>(() => client.InitializeAsync(StandInServer.Jwt));

            Assert.Equal("HealthCheck", ex.FailedStep);
            // After a failed health check the client stays unusable.
            await Assert.ThrowsAsync<InvalidOperationException>(() => client.Health.GetPingAsync());
        }
    }

    [Fact]
    public async Task Error_handling_callbacks_see_each_failure_and_the_breaker_opens()
    {
        var server = await StandInServer.StartAsync();
        var sent = 0;
        var seen = new List<Exception>();
        var fallback = new List<Exception>();
        // Counts every request sent; the counter is reset after sign-in so only the deletes are
        // counted.
        await using var client = await server.ClientAsync(configure: b => b.WithRequestLogging(_ => sent++, _ => { }));
        sent = 0;
        // With a breaker threshold of 2, the breaker opens after two failures. The third delete
        // therefore never reaches the server, which leaves sent at 2, and it fails with
        // InvalidOperationException instead of not-found.
        client.WithErrorHandling(h => h
            .OnException<CalrezoNotFoundException>(ex => { seen.Add(ex); return Task.FromResult(true); })
            .WithDefaultHandler(ex => { fallback.Add(ex); return Task.CompletedTask; })
            .WithCircuitBreaker(2, TimeSpan.FromMinutes(1)));

        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Products().Delete("NO-SUCH-1").ExecuteAsync());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Products().Delete("NO-SUCH-2").ExecuteAsync());
        var open = await Assert.ThrowsAsync<InvalidOperationException>(() => client.Products().Delete("NO-SUCH-3").ExecuteAsync());

        Assert.Equal(2, seen.Count);
        // The typed handler matched both not-found failures, so the default handler was never
        // called; even with its true result, the exception still reached the caller.
        Assert.Empty(fallback);
        Assert.Equal(2, sent);
        Assert.Contains("Circuit breaker is open", open.Message);
    }

    [Fact]
    public async Task Error_handling_retry_values_reach_the_transport()
    {
        var attempts = 0;
        // Health requests always get healthy; every other request gets 503 until the third one
        // overall.
        var typed = new BaseCalrezoClient(
            new CalrezoConfiguration { BaseUrl = "http://127.0.0.1:1" },
            new HttpClient(new AnsweringHandler(r => r.RequestUri!.AbsolutePath == "/api/v1/health"
                ? Reply(200, """{"status":"healthy"}""")
                : Reply(++attempts == 3 ? 200 : 503, """{"requests":1}"""))));
        await using var client = await CalrezoClient.From(typed).WithAuthenticationAsync(StandInServer.Jwt);

        // With zero retries the telemetry call makes one attempt (attempts = 1), gets 503 and
        // throws a server exception.
        client.WithErrorHandling(h => h.WithRetryPolicy(0, TimeSpan.Zero));
        await Assert.ThrowsAsync<CalrezoServerException>(() => typed.Health.GetTelemetryAsync());
        // With one retry, attempt 2 gets 503 and the retry is attempt 3, which gets 200; attempts
        // therefore ends at 3.
        client.WithErrorHandling(h => h.WithRetryPolicy(1, TimeSpan.FromMilliseconds(1)));
        var telemetry = await typed.Health.GetTelemetryAsync();

        Assert.Equal(1, telemetry.GetProperty("requests").GetInt32());
        Assert.Equal(3, attempts);
    }

    [Fact]
    public async Task Context_values_are_kept_per_key()
    {
        var server = await StandInServer.StartAsync();
        var client = await server.ClientAsync();

        // Setting a key again overwrites it: tenant ends as b, and two keys remain.
        client.WithContext("tenant", "a").WithContext("tenant", "b").WithContext("channel", "web");

        Assert.Equal("b", client.GetContext()["tenant"]);
        Assert.Equal(2, client.GetContext().Count);
        await client.DisposeAsync();
        // Disposal clears the context.
        Assert.Empty(client.GetContext());
    }

    [Fact]
    public async Task A_disposed_client_refuses_calls()
    {
        var server = await StandInServer.StartAsync();
        var client = await server.ClientAsync();
        var typed = client.GetUnderlyingClient();
        // The typed service is taken before disposal to show that it is disposed together with the
        // wrapper.
        Assert.Equal("healthy", (await typed.Health.GetHealthAsync()).Status);

        await client.DisposeAsync();

        Assert.Throws<ObjectDisposedException>(() => client.GetUnderlyingClient());
        Assert.Throws<ObjectDisposedException>(() => client.Products());
        // ThrowsAnyAsync also accepts types derived from ObjectDisposedException.
        await Assert.ThrowsAnyAsync<ObjectDisposedException>(() => typed.Health.GetPingAsync());
    }

    [Fact]
    public async Task An_injected_http_client_outlives_the_client_when_asked()
    {
        var server = await StandInServer.StartAsync();
        var http = new HttpClient();
        // With DisposeHttpClient false, the HttpClient passed in stays usable after the client is
        // disposed. The relative GET below works only because the client set this HttpClient's
        // base address.
        var client = new BaseCalrezoClient(new CalrezoConfiguration { BaseUrl = server.BaseUrl, DisposeHttpClient = false }, http);
        await client.InitializeAsync(StandInServer.Jwt);

        client.Dispose();

        Assert.Contains("pong", await http.GetStringAsync("/api/v1/ping"));
    }

    [Fact]
    public async Task A_plugged_in_logger_receives_the_client_logs()
    {
        var server = await StandInServer.StartAsync();
        var logs = new CapturedLogs();
        var configuration = new CalrezoConfigurationBuilder().WithBaseUrl(server.BaseUrl).Build();
        // Debug level lets the timing line for each request through as well.
        configuration.Logger = new CalrezoLogger<BaseCalrezoClient>(logs, LogLevel.Debug);
        await using var client = await CalrezoClient.Create(configuration).WithAuthenticationAsync(StandInServer.Jwt);

        await client.Auth().GetCredentialsAsync();

        Assert.Contains("Information: Client initialization completed successfully", logs.Lines);
        // Timing lines end with a duration, so only the prefix is matched.
        Assert.Contains(logs.Lines, l => l.StartsWith("Debug: Request to /api/v1/auth/credentials completed in"));
    }
}

/// <summary>Keeps every log line as "Level: message".</summary>
internal sealed class CapturedLogs : ICalrezoLoggerProvider
{
    /// <summary>
    /// A concurrent queue lets lines from overlapping requests be added without locking.
    /// </summary>
    private readonly ConcurrentQueue<string> _lines = new();

    public IReadOnlyCollection<string> Lines => _lines;

    /// <summary>
    /// Every logger writes back to this provider, so all categories end up in one list.
    /// </summary>
    public ICalrezoLogger CreateLogger(string categoryName) => new CalrezoLogger<object>(this);

    /// <summary>
    /// Formats each entry as "Level: message" with the entry's own formatter; the logging test
    /// matches this form.
    /// </summary>
    public void Log<TState>(in LogEntry<TState> entry) => _lines.Enqueue($"{entry.Level}: {entry.Formatter(entry.State, entry.Exception)}");

    /// <summary>
    /// Scopes are not recorded.
    /// </summary>
    public IDisposable? CreateScope<TState>(TState state) => null;

    public void Dispose() { }
}
