namespace ObleNia.Models;

/// <summary>
/// Response from product update
/// </summary>
internal sealed class ProductUpdateResponse
{
    /// <summary>
    /// Updated product data
    /// </summary>
    public required ProductUpdateData Data { get; init; }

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
/// Data object from product update response
/// </summary>
internal sealed class ProductUpdateData
{
    /// <summary>
    /// Unique identifier in the IV system
    /// </summary>
    public required string IvId { get; init; }
}
