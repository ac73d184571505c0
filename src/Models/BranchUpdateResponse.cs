namespace ObleNia.Models;

/// <summary>
/// Response from branch update
/// </summary>
internal sealed class BranchUpdateResponse
{
    /// <summary>
    /// Updated branch data
    /// </summary>
    public required BranchUpdateData Data { get; init; }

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
/// Data object from branch update response
/// </summary>
internal sealed class BranchUpdateData
{
    /// <summary>
    /// Unique identifier in the IV system
    /// </summary>
    public required string IvId { get; init; }
}
