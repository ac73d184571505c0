using System.Collections.Concurrent;
using ObleNia.Exceptions;

namespace ObleNia.Client;

/// <summary>
/// Describes the result of a common setup routine such as quickly establishing test data.
/// </summary>
public sealed class QuickSetupResult
{
    /// <summary>
    /// Errors are recorded separately from Success; HasErrors can be true while Success is also
    /// true, as nothing here links them.
    /// </summary>
    private readonly ConcurrentBag<SetupError> _errors = [];
    private int _createdBranchCount;
    private int _createdProductCount;
    private int _createdSkuCount;

    public DateTimeOffset StartedAt { get; init; }

    public DateTimeOffset CompletedAt { get; set; }

    public TimeSpan Duration { get; internal set; }

    public bool Success { get; internal set; }

    public int CreatedProductCount => _createdProductCount;

    public int CreatedBranchCount => _createdBranchCount;

    public int CreatedSkuCount => _createdSkuCount;

    public int ExistingProductCount { get; internal set; }

    public int ExistingBranchCount { get; internal set; }

    public IReadOnlyCollection<SetupError> Errors => _errors;

    public bool HasErrors => _errors.Count > 0;

    /// <summary>
    /// Indicates whether new test products were needed and were created.
    /// </summary>
    public bool NeedsProductSetup { get; set; }
    
    /// <summary>
    /// Indicates whether new test branches were needed and were created.
    /// </summary>
    public bool NeedsBranchSetup { get; set; }
    
    /// <summary>
    /// Interlocked so parallel creation tasks can count without a lock; the counts only ever rise.
    /// </summary>
    internal void IncrementCreatedProducts() => Interlocked.Increment(ref _createdProductCount);

    internal void IncrementCreatedBranches() => Interlocked.Increment(ref _createdBranchCount);

    internal void IncrementCreatedSkus() => Interlocked.Increment(ref _createdSkuCount);

    /// <summary>
    /// The exception is optional, for failures detected without one being thrown.
    /// </summary>
    internal void RecordError(string operation, string message, Exception? exception = null)
    {
        _errors.Add(new SetupError
        {
            Operation = operation,
            Message = message,
            Exception = exception,
            Timestamp = DateTimeOffset.UtcNow
        });
    }
}
