using ObleNia.Models;

namespace ObleNia.Services;

/// <summary>
/// Provides authenticated tenant metadata and management for resilient bearer tokens.
/// </summary>
public interface IAuthService
{
    /// <summary>
    /// Gets coarse-grained credential metadata for the authenticated tenant.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The credential metadata response.</returns>
    Task<AuthCredentialsResponse> GetCredentialsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets pending-event and active-resilient-token status for the bearer token provider.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The authentication status response.</returns>
    Task<AuthStatusResponse> GetStatusAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Generates a resilient bearer token for long-lived ERP linkage.
    /// </summary>
    /// <param name="request">The token generation request. If omitted, the parameterless endpoint is used.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The generated resilient token response.</returns>
    Task<GenerateResilientTokenResponse> GenerateResilientTokenAsync(
        GenerateResilientTokenRequest? request = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Revokes all active resilient tokens for the authenticated tenant.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The revoke response containing the revoked count.</returns>
    Task<RevokeTokensResponse> RevokeResilientTokensAsync(CancellationToken cancellationToken = default);
}
