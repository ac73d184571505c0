namespace ObleNia.Models;

/// <summary>
/// Response from customer group creation
/// </summary>
internal sealed class CustomerGroupCreateResponse
{
    /// <summary>
    /// Created customer group data
    /// </summary>
    public required CustomerGroupCreateData Data { get; init; }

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
/// Data object from customer group creation response
/// </summary>
internal class CustomerGroupCreateData
{
    /// <summary>
    /// Unique identifier of the created group
    /// </summary>
    public required string Id { get; init; }
}
