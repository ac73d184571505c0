using System.Collections.Concurrent;
using System.Text;
using ObleNia.Models;

namespace ObleNia.Exceptions;

/// <summary>
/// Provides detailed information about a processing error.
/// </summary>
public sealed class ProcessingError<T>
{
    /// <summary>
    /// The item that failed to process.
    /// </summary>
    public required T Item { get; init; }

    /// <summary>
    /// The exception that occurred during processing.
    /// </summary>
    public required Exception Exception { get; init; }

    /// <summary>
    /// Timestamp when the error occurred.
    /// </summary>
    public required DateTimeOffset Timestamp { get; init; }
}

/// <summary>
/// Represents an error that occurred during setup operations.
/// </summary>
public sealed class SetupError
{
    /// <summary>
    /// The operation that failed.
    /// </summary>
    public required string Operation { get; init; }

    /// <summary>
    /// Error message describing the failure.
    /// </summary>
    public required string Message { get; init; }

    /// <summary>
    /// The exception that occurred, if any.
    /// </summary>
    public Exception? Exception { get; init; }

    /// <summary>
    /// Timestamp when the error occurred.
    /// </summary>
    public DateTimeOffset Timestamp { get; init; }
}

/// <summary>
/// Represents an error that occurred during batch operations.
/// </summary>
public sealed class BatchError
{
    /// <summary>
    /// The type of batch operation that failed.
    /// </summary>
    public required BatchOperationType OperationType { get; init; }

    /// <summary>
    /// Error message from the operation.
    /// </summary>
    public required string Error { get; init; }

    /// <summary>
    /// The exception that occurred, if any.
    /// </summary>
    public Exception? Exception { get; init; }

    /// <summary>
    /// Timestamp when the error occurred.
    /// </summary>
    public DateTimeOffset Timestamp { get; init; }
}

/// <summary>
/// Base exception class for all ObleNia exceptions with enhanced error reporting and context.
/// </summary>
public abstract class CalrezoException : Exception
{
    /// <summary>
    /// Gets the timestamp when the exception occurred.
    /// </summary>
    public DateTimeOffset Timestamp { get; } = DateTimeOffset.UtcNow;

    /// <summary>
    /// Gets the unique identifier for this exception instance.
    /// </summary>
    public string ExceptionId { get; } = Guid.NewGuid().ToString("N");

    /// <summary>
    /// Gets or sets the request ID associated with this exception, if available.
    /// </summary>
    public string? RequestId { get; set; }

    /// <summary>
    /// Gets the additional context data associated with this exception.
    /// </summary>
    public ConcurrentDictionary<string, object> ContextData { get; } = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="CalrezoException"/> class.
    /// </summary>
    protected CalrezoException(string message) : base(message)
    {
        // Capture stack trace immediately
        Data["StackTraceAtCreation"] = Environment.StackTrace;
        // Thread and machine are recorded in Data so that ToErrorReport can read them without
        // further checks.
        Data["ThreadId"] = Environment.CurrentManagedThreadId;
        Data["MachineName"] = Environment.MachineName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CalrezoException"/> class with an inner exception.
    /// </summary>
    protected CalrezoException(string message, Exception innerException) : base(message, innerException)
    {
        // Capture stack trace immediately
        Data["StackTraceAtCreation"] = Environment.StackTrace;
        // The inner-exception constructor records the same Data entries, so ToErrorReport's
        // lookups work for both constructors.
        Data["ThreadId"] = Environment.CurrentManagedThreadId;
        Data["MachineName"] = Environment.MachineName;

        // Copy context data from inner exception if it's a CalrezoException
        if (innerException is CalrezoException calrezo)
        {
            // Inner context keys get the "Inner_" prefix so they do not clash with keys added to
            // this exception later.
            foreach (var kvp in calrezo.ContextData)
                ContextData.TryAdd($"Inner_{kvp.Key}", kvp.Value);

            // The inner RequestId is copied only if none is set yet, which in a constructor means
            // always when the inner one is a CalrezoException.
            RequestId ??= calrezo.RequestId;
        }
    }

    /// <summary>
    /// Adds context data to this exception.
    /// </summary>
    public TException WithContext<TException>(string key, object value) where TException : CalrezoException
    {
        // Blank keys are ignored silently; an existing key is overwritten with the new value.
        if (!string.IsNullOrWhiteSpace(key))
            ContextData.AddOrUpdate(key, value, (_, _) => value);
        // The cast throws InvalidCastException if TException is not the runtime type of this
        // exception or one of its base types.
        return (TException)this;
    }

    /// <summary>
    /// Sets the request ID for this exception.
    /// </summary>
    public TException WithRequestId<TException>(string requestId) where TException : CalrezoException
    {
        RequestId = requestId;
        return (TException)this;
    }

    /// <summary>
    /// Gets detailed error information for logging.
    /// </summary>
    protected virtual string GetDetailedMessage()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"Exception: {GetType().Name}");
        sb.AppendLine($"ID: {ExceptionId}");
        sb.AppendLine($"Timestamp: {Timestamp:O}");
        sb.AppendLine($"Message: {Message}");

        if (!string.IsNullOrEmpty(RequestId))
            sb.AppendLine($"Request ID: {RequestId}");

        if (ContextData.Count > 0)
        {
            sb.AppendLine("Context:");
            // Keys are sorted so the output is stable despite the unordered concurrent dictionary.
            foreach (var (key, value) in ContextData.OrderBy(kvp => kvp.Key))
                sb.AppendLine($"  {key}: {value}");
        }

        if (InnerException != null)
            sb.AppendLine($"Inner Exception: {InnerException.GetType().Name}: {InnerException.Message}");

        return sb.ToString();
    }

    /// <summary>
    /// Converts this exception to a structured error report.
    /// </summary>
    public virtual Dictionary<string, object> ToErrorReport()
    {
        // RequestId may be null here despite the dictionary's non-null value type; consumers must
        // allow for a null entry.
        var report = new Dictionary<string, object>
        {
            ["ExceptionType"] = GetType().FullName!,
            ["ExceptionId"] = ExceptionId,
            ["Timestamp"] = Timestamp,
            ["Message"] = Message,
            ["RequestId"] = RequestId!,
            ["MachineName"] = Data["MachineName"]!,
            ["ThreadId"] = Data["ThreadId"]!
        };

        // A snapshot copy is taken, so later WithContext calls do not change a report already
        // built.
        if (ContextData.Count > 0)
            report["Context"] = new Dictionary<string, object>(ContextData);

        if (InnerException != null)
            report["InnerException"] = new
            {
                Type = InnerException.GetType().FullName,
                InnerException.Message
            };

        return report;
    }
}

/// <summary>
/// Exception thrown when ObleNia initialization fails.
/// </summary>
public sealed class CalrezoInitializationException : CalrezoException
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CalrezoInitializationException"/> class.
    /// </summary>
    public CalrezoInitializationException(string message) : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CalrezoInitializationException"/> class with an inner exception.
    /// </summary>
    public CalrezoInitializationException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Gets the configuration step that failed during initialization.
    /// </summary>
    public string? FailedStep { get; init; }
}

/// <summary>
/// Exception thrown when JSON serialization or deserialization fails.
/// </summary>
public sealed class CalrezoSerializationException : CalrezoException
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CalrezoSerializationException"/> class.
    /// </summary>
    public CalrezoSerializationException(string message) : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CalrezoSerializationException"/> class with an inner exception.
    /// </summary>
    public CalrezoSerializationException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Gets or sets the type that was being serialized/deserialized when the error occurred.
    /// </summary>
    public Type? TargetType { get; init; }

    /// <summary>
    /// Gets or sets the JSON content that caused the serialization error, if available.
    /// </summary>
    public string? JsonContent { get; init; }
}

/// <summary>
/// Exception thrown when operations fail with enhanced debugging information.
/// </summary>
public sealed class CalrezoOperationException : CalrezoException
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CalrezoOperationException"/> class.
    /// </summary>
    public CalrezoOperationException(string message) : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CalrezoOperationException"/> class with an inner exception.
    /// </summary>
    public CalrezoOperationException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Gets or sets the operation that was being performed when the error occurred.
    /// </summary>
    public string? OperationName { get; init; }

    /// <summary>
    /// Gets or sets the duration of the operation before it failed, if available.
    /// </summary>
    public TimeSpan? OperationDuration { get; init; }
}
