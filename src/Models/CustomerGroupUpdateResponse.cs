namespace ObleNia.Models;

/// <summary>
/// Response from customer group update
/// </summary>
internal sealed class CustomerGroupUpdateResponse
{
    /// <summary>
    /// Updated customer group data
    /// </summary>
    public required CustomerGroupUpdateData Data { get; init; }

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
/// Data object from customer group update response
/// </summary>
internal class CustomerGroupUpdateData
{
    /// <summary>
    /// Unique identifier of the group
    /// </summary>
    public required string Id { get; init; }
}
