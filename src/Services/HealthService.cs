/*
 * Exposes four read-only GET probes: health, system health, ping and telemetry. Each is built and
 * sent through the client passed to the constructor. None takes input other than a cancellation
 * token, and each returns what the client produces for the named response type.
 */
namespace ObleNia.Services;

using ObleNia.Client;
using ObleNia.Models;

/// <summary>
/// Implements IHealthService for monitoring API health
/// </summary>
internal sealed class HealthService : IHealthService
{
    private readonly BaseCalrezoClient _client;

    /// <summary>
    /// Initializes a new instance of HealthService
    /// </summary>
    public HealthService(BaseCalrezoClient client)
    {
        _client = client;
    }

    /// <inheritdoc />
    public async Task<HealthResponse> GetHealthAsync(
        CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(
            HttpMethod.Get,
            "/api/v1/health");

        return await _client.ExecuteRequestAsync<HealthResponse>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<SystemHealthResponse> GetSystemHealthAsync(
        CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(
            HttpMethod.Get,
            "/api/v1/health/system");

        return await _client.ExecuteRequestAsync<SystemHealthResponse>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<PingResponse> GetPingAsync(
        CancellationToken cancellationToken = default)
    {
        // Ping is requested at /api/v1/ping, not under the /api/v1/health path used by the other
        // two health calls.
        var request = _client.CreateRequest(
            HttpMethod.Get,
            "/api/v1/ping");

        return await _client.ExecuteRequestAsync<PingResponse>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<System.Text.Json.JsonElement> GetTelemetryAsync(
        CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(
            HttpMethod.Get,
            "/api/v1/telemetry");

        // Telemetry is returned as a raw JsonElement rather than a typed model, so callers read
        // its properties themselves.
        return await _client.ExecuteRequestAsync<System.Text.Json.JsonElement>(request, cancellationToken);
    }
}
