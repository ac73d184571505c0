/*
 * Declares the async health checks: three return typed response models, while telemetry comes back
 * as a raw JsonElement whose shape the caller must inspect.
 */
using System.Text.Json;
using ObleNia.Models;

namespace ObleNia.Services;

public interface IHealthService
{
    Task<HealthResponse> GetHealthAsync(CancellationToken cancellationToken = default);
    Task<SystemHealthResponse> GetSystemHealthAsync(CancellationToken cancellationToken = default);
    Task<PingResponse> GetPingAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> GetTelemetryAsync(CancellationToken cancellationToken = default);
}
