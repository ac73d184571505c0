using System.Collections.Generic;

namespace ObleNia.Models;

/// <summary>
///     Represents the result of a single vendor sync operation.
/// </summary>
public sealed class BatchExecuteResult
{
    /// <summary>
    ///     Gets the vendor slug.
    /// </summary>
    public required string Slug { get; init; }

    /// <summary>
    ///     Gets whether the sync was successful.
    /// </summary>
    public bool Success { get; init; }

    /// <summary>
    ///     Gets the error message if the sync failed.
    /// </summary>
    public string? Error { get; init; }

    /// <summary>
    ///     Gets the sync duration in milliseconds.
    /// </summary>
    public long DurationMs { get; init; }

    /// <summary>
    ///     Gets when the sync started (UTC).
    /// </summary>
    public required string StartedAt { get; init; }
}

/// <summary>
///     Represents the response from batch execute operation.
///     Contains results for all vendors synced in the batch.
/// </summary>
public sealed class BatchExecuteResponse
{
    /// <summary>
    ///     Gets the list of sync results for each vendor.
    /// </summary>
    public List<BatchExecuteResult>? Results { get; init; }

    /// <summary>
    ///     Gets the total number of vendors requested.
    /// </summary>
    public int TotalRequests { get; init; }

    /// <summary>
    ///     Gets the number of successful syncs.
    /// </summary>
    public int Successful { get; init; }

    /// <summary>
    ///     Gets the number of failed syncs.
    /// </summary>
    public int Failed { get; init; }

    /// <summary>
    ///     Gets the total duration for the batch in milliseconds.
    /// </summary>
    public long TotalDurationMs { get; init; }
}
