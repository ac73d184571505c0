using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Response from GET /api/auth/status (restart check, ws_session scope).
/// Returns lifecycle/restart hints: whether a resilient token exists and
/// whether auth was recently invalidated (e.g. password change).
/// </summary>
public sealed class AuthStatusResponse
{
    /// <summary>Type of authentication currently used (e.g. jwt, api_key).</summary>
    [JsonPropertyName("auth_type")]
    public string AuthType { get; init; } = "";

    /// <summary>Whether a unified resilient token exists for the current user.</summary>
    [JsonPropertyName("has_resilient_token")]
    public bool HasResilientToken { get; init; }

    /// <summary>Whether auth was recently invalidated (e.g. password change).</summary>
    [JsonPropertyName("recent_invalidation")]
    public bool RecentInvalidation { get; init; }

    /// <summary>Invalidation reason when available (e.g. password_change).</summary>
    [JsonPropertyName("invalidation_reason")]
    public string? InvalidationReason { get; init; }
}
