namespace ObleNia.Client;

/// <summary>
/// Context information for resilience policies.
/// </summary>
public sealed class ResilienceContext
{
    /// <summary>
    /// Unique identifier for the operation.
    /// </summary>
    public required string OperationKey { get; init; }

    /// <summary>
    /// Custom timeout for the operation.
    /// </summary>
    public TimeSpan? Timeout { get; init; }

    /// <summary>
    /// Maximum number of retries for the operation.
    /// </summary>
    public int? MaxRetries { get; init; }

    /// <summary>
    /// Additional metadata about the operation.
    /// </summary>
    public Dictionary<string, object> Metadata { get; init; } = [];
}
