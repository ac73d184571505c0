namespace ObleNia.Models;

/// <summary>
/// Response from product creation
/// </summary>
public sealed class ProductCreateResponse
{
    /// <summary>
    /// Created product data
    /// </summary>
    public required ProductCreateData Data { get; init; }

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
/// Data object from product creation response
/// </summary>
public sealed class ProductCreateData
{
    /// <summary>
    /// Unique identifier of the created product
    /// </summary>
    public required string Id { get; init; }

    /// <summary>
    /// Unique identifier in the IV system
    /// </summary>
    public required string IvId { get; init; }
}
