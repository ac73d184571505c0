using System.Collections.Concurrent;
using ObleNia.Exceptions;

namespace ObleNia.Client;

/// <summary>
///     Represents the result of a streaming processing operation over an asynchronous data source.
/// </summary>
/// <typeparam name="T">The type of items processed in the stream.</typeparam>
public sealed class StreamProcessingResult<T>
{
    /// <summary>
    /// Concurrent bags because RecordSuccess and RecordError may be called from parallel workers;
    /// the bags keep no insertion order.
    /// </summary>
    private readonly ConcurrentBag<ProcessingError<T>> _errors = [];
    private readonly ConcurrentBag<T> _successfulItems = [];

    private int _errorCount;
    /// <summary>
    /// Counts every item, success or error; the success count is derived as ProcessedCount minus
    /// ErrorCount.
    /// </summary>
    private int _processedCount;

    /// <summary>
    ///     The time the processing operation started.
    /// </summary>
    public DateTimeOffset StartedAt { get; init; }

    /// <summary>
    ///     The time the processing operation completed. This will be updated once processing is finished.
    /// </summary>
    public DateTimeOffset CompletedAt { get; set; }

    /// <summary>
    ///     Total elapsed time for the processing operation.
    /// </summary>
    public TimeSpan ElapsedTime { get; set; }

    /// <summary>
    ///     Indicates whether the processing was cancelled by the caller.
    /// </summary>
    public bool WasCancelled { get; set; }

    /// <summary>
    ///     The number of items that were processed (successful + errored).
    /// </summary>
    public int ProcessedCount => _processedCount;

    /// <summary>
    ///     The number of items that encountered an error during processing.
    /// </summary>
    public int ErrorCount => _errorCount;

    /// <summary>
    ///     Read-only collection of successfully processed items.
    /// </summary>
    public IReadOnlyCollection<T> SuccessfulItems => _successfulItems;

    /// <summary>
    ///     Read-only collection of errors encountered during processing. Each entry contains the failed item, the exception, and timestamp.
    /// </summary>
    public IReadOnlyCollection<ProcessingError<T>> Errors => _errors;

    /// <summary>
    ///     The success rate as a ratio in the range [0.0, 1.0]. If no items were processed, returns 0.0.
    /// </summary>
    public double SuccessRate => ProcessedCount > 0 ?
        (double)(ProcessedCount - ErrorCount) / ProcessedCount :
        0.0;

    /// <summary>
    ///     Internal helper for recording a successful item; updates counters atomically.
    /// </summary>
    internal void RecordSuccess(T item)
    {
        // The item is added before the count rises, so a concurrent reader may briefly see the bag
        // one ahead of ProcessedCount.
        _successfulItems.Add(item);
        Interlocked.Increment(ref _processedCount);
    }

    /// <summary>
    ///     Internal helper for recording an error for a specific item; updates counters atomically.
    /// </summary>
    internal void RecordError(T item, Exception exception)
    {
        _errors.Add(new ProcessingError<T>
        {
            Item = item,
            Exception = exception,
            Timestamp = DateTimeOffset.UtcNow
        });

        // Both counters rise for an error so ProcessedCount stays success plus error; the two
        // increments are not atomic as a pair.
        Interlocked.Increment(ref _errorCount);
        Interlocked.Increment(ref _processedCount);
    }
}
