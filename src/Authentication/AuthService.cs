/*
 * Calls four authentication endpoints of the API as async methods. Each method builds a request
 * for a fixed path with the shared client, then awaits the client's ExecuteRequestAsync with the
 * response type as its type argument, passing the caller's cancellation token through. The class
 * keeps no state besides the client, so its calls may come in any order. The two GET calls read
 * credentials and status, and the two POST calls create or revoke resilient tokens.
 */
namespace ObleNia.Authentication;

using ObleNia.Client;
using ObleNia.Models;
using ObleNia.Services;

/// <summary>
/// Implements IAuthService for reading the signed-in tenant and managing resilient tokens
/// </summary>
internal sealed class AuthService : IAuthService
{
    /// <summary>
    /// Set once by the constructor and not null-checked here, so a null client makes each method
    /// throw a NullReferenceException at its first use.
    /// </summary>
    private readonly BaseCalrezoClient _client;

    /// <summary>
    /// Initializes a new instance of AuthService
    /// </summary>
    public AuthService(BaseCalrezoClient client)
    {
        _client = client;
    }

    /// <inheritdoc />
    public async Task<AuthCredentialsResponse> GetCredentialsAsync(
        CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(
            HttpMethod.Get,
            "/api/v1/auth/credentials");

        return await _client.ExecuteRequestAsync<AuthCredentialsResponse>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<AuthStatusResponse> GetStatusAsync(
        CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(
            HttpMethod.Get,
            "/api/v1/auth/status");

        return await _client.ExecuteRequestAsync<AuthStatusResponse>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<GenerateResilientTokenResponse> GenerateResilientTokenAsync(
        GenerateResilientTokenRequest? request = null,
        CancellationToken cancellationToken = default)
    {
        // Without a request the parameterless endpoint is used, so no body is sent.
        var httpRequest = request != null
            ? _client.CreateRequest(HttpMethod.Post, "/api/v1/auth/resilient/generate", request)
            : _client.CreateRequest(HttpMethod.Post, "/api/v1/auth/resilient/generate");

        return await _client.ExecuteRequestAsync<GenerateResilientTokenResponse>(httpRequest, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<RevokeTokensResponse> RevokeResilientTokensAsync(
        CancellationToken cancellationToken = default)
    {
        // No body or parameters are sent, so the call cannot pick which resilient tokens it
        // revokes.
        var request = _client.CreateRequest(
            HttpMethod.Post,
            "/api/v1/auth/resilient/revoke");

        return await _client.ExecuteRequestAsync<RevokeTokensResponse>(request, cancellationToken);
    }
}
