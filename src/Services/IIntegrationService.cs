/*
 * Declares async integration calls keyed by an organization id and a slug, plus an unscoped
 * listing call and a batch call scoped only by organization.
 */
using ObleNia.Models;

namespace ObleNia.Services;

public interface IIntegrationService
{
    Task<IntegrationListResponse> ListAsync(CancellationToken cancellationToken = default);
    Task<IntegrationConfigResponse> GetConfigAsync(
        string orgId,
        string slug,
        CancellationToken cancellationToken = default);

    Task<IntegrationExecuteResponse> ExecuteAsync(
        string orgId,
        string slug,
        IntegrationExecuteRequest? body = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike ExecuteAsync, the batch body is required and no slug is taken, so everything beyond
    /// the organization has to be carried in the request.
    /// </summary>
    Task<BatchExecuteResponse> ExecuteBatchAsync(
        string orgId,
        BatchExecuteRequest body,
        CancellationToken cancellationToken = default);
}
