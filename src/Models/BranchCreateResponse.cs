namespace ObleNia.Models;

/// <summary>
/// Response from branch creation
/// </summary>
internal sealed class BranchCreateResponse
{
    /// <summary>
    /// Created branch data
    /// </summary>
    public required BranchCreateData Data { get; init; }

    /// <summary>
    /// Confirmation message
    /// </summary>
    public required string Message { get; init; }

    /// <summary>
    /// Indicates whether the request was successful
    /// </summary>
    public bool Success { get; init; }

    /// <summary>
    /// Timestamp of the response
    /// </summary>
    public required string Timestamp { get; init; }
}

/// <summary>
/// Data object from branch creation response
/// </summary>
internal sealed class BranchCreateData
{
    /// <summary>
    /// Unique identifier of the created branch
    /// </summary>
    public required string Id { get; init; }

    /// <summary>
    /// Unique identifier in the IV system
    /// </summary>
    public required string IvId { get; init; }
}
