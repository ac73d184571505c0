using System;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Response from GET /api/auth/credentials (auth-only, ws_session scope).
/// Includes in-house billing, token/session id, and operational status.
/// </summary>
public sealed class AuthCredentialsResponse
{
    /// <summary>Authenticated user context.</summary>
    [JsonPropertyName("user")]
    public AuthUserContext User { get; init; } = new();

    /// <summary>Organization (tenant) context.</summary>
    [JsonPropertyName("organization")]
    public AuthOrganizationContext Organization { get; init; } = new();

    /// <summary>Billing and subscription context (in-house billing entitlement).</summary>
    [JsonPropertyName("billing")]
    public AuthBillingContext? Billing { get; init; }

    /// <summary>POS wallet balance context.</summary>
    [JsonPropertyName("wallet")]
    public AuthWalletContext Wallet { get; init; } = new();

    /// <summary>Token/session metadata including id and revocation state.</summary>
    [JsonPropertyName("token")]
    public AuthTokenContext Token { get; init; } = new();

    /// <summary>When credentials were checked.</summary>
    [JsonPropertyName("checked_at")]
    public DateTimeOffset CheckedAt { get; init; }

    /// <summary>Overall service operational status.</summary>
    [JsonPropertyName("service_operational")]
    public bool ServiceOperational { get; init; }
}

/// <summary>
/// User context within auth credentials.
/// </summary>
public sealed class AuthUserContext
{
    /// <summary>User id.</summary>
    [JsonPropertyName("id")]
    public string Id { get; init; } = "";

    /// <summary>User email (may be null for agent tokens).</summary>
    [JsonPropertyName("email")]
    public string? Email { get; init; }

    /// <summary>User display name (may be null).</summary>
    [JsonPropertyName("name")]
    public string? Name { get; init; }

    /// <summary>User type (e.g. org_user, agent).</summary>
    [JsonPropertyName("type")]
    public string? Type { get; init; }
}

/// <summary>
/// Organization context within auth credentials.
/// </summary>
public sealed class AuthOrganizationContext
{
    /// <summary>Organization id.</summary>
    [JsonPropertyName("id")]
    public string Id { get; init; } = "";

    /// <summary>Organization name in English.</summary>
    [JsonPropertyName("name_en")]
    public string? NameEn { get; init; }

    /// <summary>Organization name in Arabic.</summary>
    [JsonPropertyName("name_ar")]
    public string? NameAr { get; init; }

    /// <summary>Organization slug.</summary>
    [JsonPropertyName("slug")]
    public string? Slug { get; init; }

    /// <summary>Whether the organization is active.</summary>
    [JsonPropertyName("is_active")]
    public bool IsActive { get; init; }

    /// <summary>Bundle name (e.g. Starter, Professional).</summary>
    [JsonPropertyName("bundle")]
    public string? Bundle { get; init; }

    /// <summary>ERP provider type (exactly one of erp, pos will be set).</summary>
    [JsonPropertyName("erp")]
    public string? Erp { get; init; }

    /// <summary>POS provider type (exactly one of erp, pos will be set).</summary>
    [JsonPropertyName("pos")]
    public string? Pos { get; init; }
}

/// <summary>
/// Billing and subscription context within auth credentials.
/// </summary>
public sealed class AuthBillingContext
{
    /// <summary>Organization id (same as organization context).</summary>
    [JsonPropertyName("organization_id")]
    public string? OrganizationId { get; init; }

    /// <summary>Subscription status (active, in_trial, suspended, cancelled).</summary>
    [JsonPropertyName("status")]
    public string? Status { get; init; }

    /// <summary>Whether service is operational.</summary>
    [JsonPropertyName("service_operational")]
    public bool ServiceOperational { get; init; }

    /// <summary>Whether the org is in trial.</summary>
    [JsonPropertyName("in_trial")]
    public bool InTrial { get; init; }

    /// <summary>Days remaining until status changes (trial end or next billing date).</summary>
    [JsonPropertyName("days_remaining")]
    public int DaysRemaining { get; init; }

    /// <summary>Authoritative billing mode (WALLET or CLIENT_DECIDED).</summary>
    [JsonPropertyName("billing_mode")]
    public string? BillingMode { get; init; }
}

/// <summary>
/// Wallet context within auth credentials.
/// </summary>
public sealed class AuthWalletContext
{
    /// <summary>Current balance.</summary>
    [JsonPropertyName("balance")]
    public double Balance { get; init; }

    /// <summary>Currency.</summary>
    [JsonPropertyName("currency")]
    public string Currency { get; init; } = "SAR";
}

/// <summary>
/// Token and session context within auth credentials.
/// </summary>
public sealed class AuthTokenContext
{
    /// <summary>Whether the token is valid.</summary>
    [JsonPropertyName("valid")]
    public bool Valid { get; init; }

    /// <summary>Whether the token has been revoked.</summary>
    [JsonPropertyName("revoked")]
    public bool Revoked { get; init; }

    /// <summary>Auth type (e.g. jwt, api_key).</summary>
    [JsonPropertyName("auth_type")]
    public string? AuthType { get; init; }

    /// <summary>Token generation (used for mass invalidation).</summary>
    [JsonPropertyName("token_generation")]
    public int TokenGeneration { get; init; }

    /// <summary>Server generation when checked.</summary>
    [JsonPropertyName("server_generation")]
    public int ServerGeneration { get; init; }

    /// <summary>When true, token is invalidated when user changes password.</summary>
    [JsonPropertyName("invalidate_on_password_change")]
    public bool InvalidateOnPasswordChange { get; init; }

    /// <summary>When true, token was invalidated due to password change.</summary>
    [JsonPropertyName("password_invalidated")]
    public bool PasswordInvalidated { get; init; }
}
