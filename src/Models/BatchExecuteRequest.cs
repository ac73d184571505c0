using System.Collections.Generic;

namespace ObleNia.Models;

/// <summary>
///     Represents a batch execution request for multiple integration vendors.
///     Distributes synchronization across vendors to avoid burst limiting.
/// </summary>
public sealed class BatchExecuteRequest
{
    /// <summary>
    ///     Gets the list of integration vendor slugs to sync.
    /// </summary>
    public required List<string> Slugs { get; init; }

    /// <summary>
    ///     Gets the maximum concurrent requests per vendor.
    ///     Use 1 for sequential requests, allowing server delays.
    /// </summary>
    public uint MaxConcurrent { get; init; }

    /// <summary>
    ///     Gets whether to perform a full sync (downloads and re-uploads all images).
    ///     If false (default), performs delta sync (only new and removed images).
    /// </summary>
    public bool FullSync { get; init; }
}
