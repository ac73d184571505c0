using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace ObleNia.Models;

/// <summary>
///     Represents the result of a batch operation execution.
///     Provides comprehensive information about success, failures, and timing.
/// </summary>
public sealed class BatchResult
{
    /// <summary>
    /// Concurrent bags and Interlocked counters let parallel operations record outcomes without a
    /// lock. Bag enumeration order is unspecified, so Results and Errors do not follow the order
    /// the operations ran in.
    /// </summary>
    private readonly ConcurrentBag<BatchError> _errors = new();
    private readonly ConcurrentBag<object> _results = new();
    private int _failedOperations;
    private int _successfulOperations;

    /// <summary>
    ///     Gets the timestamp when batch execution started.
    /// </summary>
    public DateTimeOffset StartedAt { get; init; }

    /// <summary>
    ///     Gets the timestamp when batch execution completed.
    /// </summary>
    public DateTimeOffset CompletedAt { get; set; }

    /// <summary>
    ///     Gets whether the batch execution was successful (all operations completed without errors).
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    ///     Gets whether the batch execution was cancelled.
    /// </summary>
    public bool WasCancelled { get; set; }

    /// <summary>
    ///     Gets whether the operation was configured to stop on first error.
    /// </summary>
    public bool StopOnFirstError { get; init; }

    /// <summary>
    ///     Gets the count of successful operations.
    /// </summary>
    public int SuccessfulOperations => _successfulOperations;

    /// <summary>
    ///     Gets the count of failed operations.
    /// </summary>
    public int FailedOperations => _failedOperations;

    /// <summary>
    ///     Gets the collection of errors that occurred during batch execution.
    /// </summary>
    public IReadOnlyCollection<BatchError> Errors => _errors;

    /// <summary>
    ///     Gets the collection of successful operation results.
    /// </summary>
    public IReadOnlyCollection<object> Results => _results;

    /// <summary>
    ///     Gets the total duration of batch execution.
    /// </summary>
    public TimeSpan Duration => CompletedAt - StartedAt;

    /// <summary>
    ///     Records a successful operation.
    /// </summary>
    /// <param name="operationType">The type of operation that succeeded</param>
    /// <param name="result">The result object</param>
    internal void RecordSuccess(BatchOperationType operationType, object result)
    {
        // The result is added before the counter is bumped, so a reader running at the same time
        // may briefly see a count one lower than Results.Count.
        _results.Add(result);
        Interlocked.Increment(ref _successfulOperations);
    }

    /// <summary>
    ///     Records a failed operation.
    /// </summary>
    /// <param name="operationType">The type of operation that failed</param>
    /// <param name="exception">The exception that occurred</param>
    internal void RecordError(BatchOperationType operationType, Exception exception)
    {
        // Only the exception message is copied into Error. The full exception is kept beside it,
        // and the timestamp is taken in UTC when the error is recorded, not when the operation
        // started.
        _errors.Add(new BatchError
        {
            OperationType = operationType,
            Error = exception.Message,
            Exception = exception,
            Timestamp = DateTimeOffset.UtcNow
        });
        Interlocked.Increment(ref _failedOperations);
    }
}
