namespace ObleNia.Models;

/// <summary>
/// Response from customer address update
/// </summary>
internal sealed class CustomerAddressUpdateResponse
{
    /// <summary>
    /// Updated address data
    /// </summary>
    public required CustomerAddressUpdateData Data { get; init; }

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
/// Data object from customer address update response
/// </summary>
internal class CustomerAddressUpdateData
{
    /// <summary>
    /// Unique identifier of the updated address
    /// </summary>
    public required string Id { get; init; }
}
