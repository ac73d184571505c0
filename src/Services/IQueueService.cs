/*
 * Declares async queue calls: job status by id, metrics, and enqueuing a required body against a
 * string path, which returns an accepted-response model.
 */
using ObleNia.Models;

namespace ObleNia.Services;

public interface IQueueService
{
    Task<QueueJobStatusResponse> GetJobAsync(string id, CancellationToken cancellationToken = default);
    Task<QueueJobStatusResponse> PollJobAsync(string id, CancellationToken cancellationToken = default);
    Task<QueueMetricsResponse> GetMetricsAsync(CancellationToken cancellationToken = default);
    Task<AsyncAcceptedResponse> EnqueueAsync(string path, object body, CancellationToken cancellationToken = default);
}
