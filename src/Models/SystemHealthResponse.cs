namespace ObleNia.Models;

/// <summary>
/// Platform health and readiness response.
/// </summary>
public sealed class SystemHealthResponse
{
    /// <summary>Status: typically <c>ok</c> or <c>unavailable</c>.</summary>
    public required string Status { get; init; }

    /// <summary>Application version string.</summary>
    public required string Version { get; init; }

    /// <summary>Runtime environment: <c>Development</c>, <c>Staging</c>, or <c>Production</c>.</summary>
    public required string Environment { get; init; }

    /// <summary>Seconds since the server process started.</summary>
    public double UptimeSeconds { get; init; }

    /// <summary>Detailed system health sub-status.</summary>
    public SystemHealthDetails? SystemHealth { get; init; }
}

/// <summary>
/// Detailed system health sub-status with application subsystem information.
/// </summary>
public sealed class SystemHealthDetails
{
    /// <summary>Overall system status: <c>Healthy</c> or <c>Unhealthy</c>.</summary>
    public required string Status { get; init; }

    /// <summary><c>true</c> if application pipeline is being initialized.</summary>
    public bool Started { get; init; }

    /// <summary><c>true</c> if all apps are initialized and ready for requests.</summary>
    public bool Initialized { get; init; }

    /// <summary>Total number of installed apps.</summary>
    public int TotalApps { get; init; }

    /// <summary>Number of currently active apps.</summary>
    public int ActiveApps { get; init; }

    /// <summary>UTC timestamp of health check.</summary>
    public string? Timestamp { get; init; }

    /// <summary>Optional additional subsystem details (queue health, database connectivity, etc.).</summary>
    public Dictionary<string, object>? Details { get; init; }
}
