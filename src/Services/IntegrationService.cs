/*
 * Wraps the integration endpoints: listing integrations, reading one integration's config,
 * executing one integration, and executing a batch for an organization. Per-integration calls name
 * their target by organization id and slug; both are checked by ValidateOrgAndSlug before being
 * escaped into the path. The batch call needs only the organization id and a non-null body. Every
 * request is built and sent through the one client held in _client.
 */
namespace ObleNia.Services;

using ObleNia.Client;
using ObleNia.Models;

/// <summary>
/// Implements IIntegrationService for managing integrations
/// </summary>
internal sealed class IntegrationService : IIntegrationService
{
    private readonly BaseCalrezoClient _client;

    /// <summary>
    /// Initializes a new instance of IntegrationService
    /// </summary>
    public IntegrationService(BaseCalrezoClient client)
    {
        _client = client;
    }

    /// <inheritdoc />
    public async Task<IntegrationListResponse> ListAsync(
        CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(
            HttpMethod.Get,
            "/api/v1/integrations");

        return await _client.ExecuteRequestAsync<IntegrationListResponse>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<IntegrationConfigResponse> GetConfigAsync(
        string orgId,
        string slug,
        CancellationToken cancellationToken = default)
    {
        ValidateOrgAndSlug(orgId, slug);

        // Both segments are escaped separately, so a slash inside orgId or slug cannot shift the
        // path, which ends in /config.
        var path = $"/api/v1/integrations/{Uri.EscapeDataString(orgId)}/{Uri.EscapeDataString(slug)}/config";
        var request = _client.CreateRequest(
            HttpMethod.Get,
            path);

        return await _client.ExecuteRequestAsync<IntegrationConfigResponse>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<IntegrationExecuteResponse> ExecuteAsync(
        string orgId,
        string slug,
        IntegrationExecuteRequest? body = null,
        CancellationToken cancellationToken = default)
    {
        ValidateOrgAndSlug(orgId, slug);

        var path = $"/api/v1/integrations/{Uri.EscapeDataString(orgId)}/{Uri.EscapeDataString(slug)}/execute";
        // With no body given, an empty anonymous object is passed in its place, so execution
        // without arguments still goes through the body-taking CreateRequest overload as a POST.
        var request = body != null 
            ? _client.CreateRequest(HttpMethod.Post, path, body)
            : _client.CreateRequest(HttpMethod.Post, path, new { });

        return await _client.ExecuteRequestAsync<IntegrationExecuteResponse>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<BatchExecuteResponse> ExecuteBatchAsync(
        string orgId,
        BatchExecuteRequest body,
        CancellationToken cancellationToken = default)
    {
        // orgId is checked inline with the same message as ValidateOrgAndSlug because the batch
        // route has no slug to check.
        if (string.IsNullOrWhiteSpace(orgId))
        {
            throw new ArgumentException("Organization ID cannot be null or empty", nameof(orgId));
        }
        ArgumentNullException.ThrowIfNull(body);

        var path = $"/api/v1/integrations/{Uri.EscapeDataString(orgId)}/execute-batch";
        var request = _client.CreateRequest(HttpMethod.Post, path, body);

        return await _client.ExecuteRequestAsync<BatchExecuteResponse>(request, cancellationToken);
    }

    /// <summary>
    /// orgId is checked before slug, so when both are blank the exception names orgId;
    /// whitespace-only values such as "  " are rejected just like null or empty ones.
    /// </summary>
    private static void ValidateOrgAndSlug(string orgId, string slug)
    {
        if (string.IsNullOrWhiteSpace(orgId))
        {
            throw new ArgumentException("Organization ID cannot be null or empty", nameof(orgId));
        }

        if (string.IsNullOrWhiteSpace(slug))
        {
            throw new ArgumentException("Integration slug cannot be null or empty", nameof(slug));
        }
    }
}
