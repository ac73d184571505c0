using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Request body for POST /api/auth/generate-resilient-token (ws_session scope).
/// </summary>
public sealed class GenerateResilientTokenRequest
{
    /// <summary>Expiry in days.</summary>
    [JsonPropertyName("expiry_days")]
    public int ExpiryDays { get; init; }

    /// <summary>
    /// When true (default), the resilient token is invalidated when the user changes password.
    /// </summary>
    [JsonPropertyName("invalidate_on_password_change")]
    public bool InvalidateOnPasswordChange { get; init; } = true;
}

/// <summary>
/// Response from generate-resilient-token (ws_session scope).
/// </summary>
public sealed class GenerateResilientTokenResponse
{
    /// <summary>The resilient token (plaintext, displayed once). Store securely for reconnection.</summary>
    [JsonPropertyName("token")]
    public string Token { get; init; } = "";

    /// <summary>Expiry in days applied.</summary>
    [JsonPropertyName("expiry_days")]
    public int ExpiryDays { get; init; }

    /// <summary>ISO 8601 expiry time (UTC).</summary>
    [JsonPropertyName("expires_at")]
    public string? ExpiresAt { get; init; }

    /// <summary>Whether the token is displayed once only (cannot be retrieved again).</summary>
    [JsonPropertyName("displayed_once")]
    public bool DisplayedOnce { get; init; }
}

/// <summary>
/// Response from POST /api/auth/revoke-tokens (ws_session scope).
/// Mass invalidation: all existing tokens become invalid.
/// </summary>
public sealed class RevokeTokensResponse
{
    /// <summary>Whether the revocation was applied.</summary>
    [JsonPropertyName("revoked")]
    public bool Revoked { get; init; }

    /// <summary>New token generation number (tokens with older generation are invalid).</summary>
    [JsonPropertyName("token_gen")]
    public int TokenGen { get; init; }
}
