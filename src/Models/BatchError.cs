using System;

namespace ObleNia.Models;

/// <summary>
///     Represents an error that occurred during batch execution.
///     Contains timing, context, and error details for debugging.
/// </summary>
public sealed class BatchError
{
    /// <summary>
    ///     Gets the type of operation that failed.
    /// </summary>
    public BatchOperationType OperationType { get; init; }

    /// <summary>
    ///     Gets the error message.
    /// </summary>
    public required string Error { get; init; }

    /// <summary>
    ///     Gets the exception details if available.
    /// </summary>
    public Exception? Exception { get; init; }

    /// <summary>
    ///     Gets the timestamp when the error occurred.
    /// </summary>
    public DateTimeOffset Timestamp { get; init; }
}
