namespace ObleNia.Models;

/// <summary>
/// Response from customer creation
/// </summary>
internal sealed class CustomerCreateResponse
{
    /// <summary>
    /// Created customer data
    /// </summary>
    public required CustomerCreateData Data { get; init; }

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
/// Data object from customer creation response
/// </summary>
internal sealed class CustomerCreateData
{
    /// <summary>
    /// Unique identifier of the created customer
    /// </summary>
    public required string Id { get; init; }
}
