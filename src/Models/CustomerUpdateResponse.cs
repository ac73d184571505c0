namespace ObleNia.Models;

/// <summary>
/// Response from customer update
/// </summary>
internal sealed class CustomerUpdateResponse
{
    /// <summary>
    /// Updated customer data
    /// </summary>
    public required CustomerUpdateData Data { get; init; }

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
/// Data object from customer update response
/// </summary>
internal class CustomerUpdateData
{
    /// <summary>
    /// Unique identifier of the customer
    /// </summary>
    public required string Id { get; init; }
}
