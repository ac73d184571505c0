/*
 * Tests the health endpoints through both the typed Health service and the raw PublicApi calls
 * against StandInServer. They cover public health and ping, the session-bound system health,
 * server telemetry and per-module health. Each test starts its own server and client, so counters
 * and session state begin fresh.
 */
using System.Globalization;
using ObleNia.Exceptions;

namespace ObleNia.Tests;

public class HealthTests
{
    [Fact]
    public async Task Health_is_read_without_the_bearer()
    {
        var server = await StandInServer.StartAsync();
        var bearers = new List<string?>();
        // Records the bearer parameter of every outgoing request, or null when no Authorization
        // header is set.
        await using var client = await server.ClientAsync(configure: b => b.WithRequestLogging(
            r => bearers.Add(r.Headers.Authorization?.Parameter), _ => { }));
        var typed = client.GetUnderlyingClient();

        await typed.PublicApi.PostAuthLogoutAsync();
        var health = await typed.Health.GetHealthAsync();
        var raw = await typed.PublicApi.GetV1HealthAsync();

        Assert.Equal("healthy", health.Status);
        Assert.Equal("healthy", raw.GetProperty("status").GetString());
        // The first entry is a request from client setup and the second is the logout, which
        // carries the token. Both health reads after logout carry none, so health is sent without
        // a bearer.
        Assert.Equal([null, StandInServer.Jwt, null, null], bearers);
    }

    [Fact]
    public async Task System_health_reports_the_engine()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var typed = client.GetUnderlyingClient();

        var health = await typed.Health.GetSystemHealthAsync();
        var raw = await typed.PublicApi.GetHealthSystemAsync();

        Assert.Equal("healthy", health.Status);
        Assert.Equal("stand-in", health.Version);
        Assert.True(health.SystemHealth!.Started);
        Assert.True(health.UptimeSeconds >= 0);
        Assert.Equal("local", raw.GetProperty("environment").GetString());
        await typed.PublicApi.PostAuthLogoutAsync();
        // After logout, system health fails with an authentication error, unlike the public health
        // read.
        await Assert.ThrowsAsync<CalrezoAuthenticationException>(() => typed.Health.GetSystemHealthAsync());
    }

    [Fact]
    public async Task Ping_answers_with_the_time()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var typed = client.GetUnderlyingClient();

        var ping = await typed.Health.GetPingAsync();
        var raw = await typed.PublicApi.GetV1PingAsync();

        Assert.Equal("pong", ping.Message);
        // The timestamp is parsed as UTC with the invariant culture and must lie within a minute
        // of now.
        Assert.True(DateTime.UtcNow - DateTime.Parse(ping.Timestamp, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal) < TimeSpan.FromMinutes(1));
        Assert.Equal("pong", raw.GetProperty("message").GetString());
    }

    [Fact]
    public async Task Telemetry_counts_what_the_server_served()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var typed = client.GetUnderlyingClient();

        var before = await typed.Health.GetTelemetryAsync();
        await typed.Health.GetPingAsync();
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => typed.Products.GetByIvIdAsync("NO-SUCH-PRODUCT"));
        var after = await typed.PublicApi.GetV1TelemetryAsync();

        // Three more requests are counted: the ping, the failed lookup and one of the two
        // telemetry reads. Only the lookup adds a failure.
        Assert.Equal(before.GetProperty("requests").GetInt64() + 3, after.GetProperty("requests").GetInt64());
        Assert.Equal(before.GetProperty("failures").GetInt64() + 1, after.GetProperty("failures").GetInt64());
    }

    [Fact]
    public async Task Each_module_reports_its_health()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var raw = client.GetUnderlyingClient().PublicApi;

        var modules = new[]
        {
            await raw.GetBrandsHealthAsync(), await raw.GetCategoriesHealthAsync(), await raw.GetGenericsHealthAsync(),
            await raw.GetProductsHealthAsync(), await raw.GetSkusHealthAsync()
        };

        Assert.Equal(["brands", "categories", "generics", "products", "skus"], modules.Select(m => m.GetProperty("module").GetString()));
        Assert.All(modules, m => Assert.Equal("healthy", m.GetProperty("status").GetString()));
        // A fresh server holds no data, so every module reports a count of zero.
        Assert.All(modules, m => Assert.Equal(0, m.GetProperty("count").GetInt32()));
    }
}
