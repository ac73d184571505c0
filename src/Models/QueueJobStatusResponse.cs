namespace ObleNia.Models;

/// <summary>
/// Current status and result of a queued async job.
/// </summary>
public sealed class QueueJobStatusResponse
{
    /// <summary>Unique identifier of the queued job.</summary>
    public string JobId { get; init; } = "";

    /// <summary>Job status: <c>pending</c>, <c>enqueued</c>, <c>processing</c>, <c>completed</c>, <c>failed</c>.</summary>
    public string Status { get; init; } = "";

    /// <summary>Handler category of the job.</summary>
    public string Type { get; init; } = "";

    /// <summary>Timestamp when the job was created.</summary>
    public string Created { get; init; } = "";

    /// <summary>Timestamp when the job started processing (if applicable).</summary>
    public string? StartedAt { get; init; }

    /// <summary>Timestamp when the job completed or failed (if applicable).</summary>
    public string? CompletedAt { get; init; }

    /// <summary>Job result payload (present only for <c>completed</c> jobs).</summary>
    public Dictionary<string, object>? Result { get; init; }

    /// <summary>Error message (present only for <c>failed</c> jobs).</summary>
    public string? Error { get; init; }
}
