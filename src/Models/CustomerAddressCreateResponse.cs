namespace ObleNia.Models;

/// <summary>
/// Response from customer address creation
/// </summary>
internal sealed class CustomerAddressCreateResponse
{
    /// <summary>
    /// Created address data
    /// </summary>
    public required CustomerAddressCreateData Data { get; init; }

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
/// Data object from customer address creation response
/// </summary>
internal class CustomerAddressCreateData
{
    /// <summary>
    /// Unique identifier of the created address
    /// </summary>
    public required string Id { get; init; }

    /// <summary>
    /// Unique identifier of the customer the address belongs to
    /// </summary>
    public required string CustomerId { get; init; }
}
