/*
 * Sends job and queue requests through the shared client: each method checks its string argument
 * where it takes one, builds a request with the client and awaits the client's typed execution.
 * Enqueueing uses the client's async-post request builder rather than the plain one.
 */
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Services;

internal sealed class QueueService : IQueueService
{
    private readonly BaseCalrezoClient _client;

    public QueueService(BaseCalrezoClient client)
    {
        _client = client;
    }

    public async Task<QueueJobStatusResponse> GetJobAsync(string id, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(id))
        {
            throw new ArgumentException("Job ID cannot be null or empty", nameof(id));
        }

        // Escaping keeps the ID inside one path segment, so "a/b" is sent as "a%2Fb" instead of
        // adding a path level.
        var request = _client.CreateRequest(HttpMethod.Get, $"/api/v1/jobs/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<QueueJobStatusResponse>(request, cancellationToken);
    }

    public Task<QueueJobStatusResponse> PollJobAsync(string id, CancellationToken cancellationToken = default)
    {
        // This is one fetch with no waiting or retry loop; callers repeat it themselves until the
        // job status satisfies them.
        return GetJobAsync(id, cancellationToken);
    }

    public async Task<QueueMetricsResponse> GetMetricsAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(HttpMethod.Get, "/api/v1/queue/metrics");
        return await _client.ExecuteRequestAsync<QueueMetricsResponse>(request, cancellationToken);
    }

    public async Task<AsyncAcceptedResponse> EnqueueAsync(string path, object body, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            throw new ArgumentException("Path cannot be null or empty", nameof(path));
        }

        var request = _client.CreateAsyncPostRequest(path, body);
        return await _client.ExecuteRequestAsync<AsyncAcceptedResponse>(request, cancellationToken);
    }
}
