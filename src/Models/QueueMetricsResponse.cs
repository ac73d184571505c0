namespace ObleNia.Models;

/// <summary>
/// Background job queue health and throughput metrics.
/// </summary>
public sealed class QueueMetricsResponse
{
    /// <summary>Number of jobs waiting to be processed.</summary>
    public long Pending { get; init; }

    /// <summary>Total number of jobs that have been enqueued.</summary>
    public long Enqueued { get; init; }

    /// <summary>Total number of jobs that completed successfully.</summary>
    public long Processed { get; init; }

    /// <summary>Total number of jobs that failed.</summary>
    public long Failed { get; init; }

    /// <summary>Number of jobs currently being processed.</summary>
    public long InProgress { get; init; }

    /// <summary>Maximum concurrent job capacity.</summary>
    public long Capacity { get; init; }
}

/// <summary>
/// Response from HTTP 202 async endpoints (product import, sync all).
/// Indicates the operation was accepted and is being processed in the background.
/// </summary>
public sealed class AsyncAcceptedResponse
{
    /// <summary>Unique identifier of the queued job for status polling.</summary>
    public string JobId { get; init; } = "";

    /// <summary>Job status: typically <c>enqueued</c> or <c>pending</c>.</summary>
    public string Status { get; init; } = "";

    /// <summary>Human-readable operation description.</summary>
    public string Message { get; init; } = "";

    /// <summary>
    /// URL to fetch the full job status and eventual result.
    /// Poll <c>GET /v1/jobs/{jobId}</c> or use <c>StatusUrl</c>
    /// to track progress.
    /// </summary>
    public string StatusUrl { get; init; } = "";
}
