namespace ObleNia.Services;

/// <summary>
/// Request parameters for listing SKUs
/// </summary>
public record SkuListRequest
{
    /// <summary>
    /// Page number for pagination (Default: 1)
    /// </summary>
    public int Page { get; init; } = 1;

    /// <summary>
    /// Number of items per page (Default: 50)
    /// </summary>
    public int Limit { get; init; } = 50;

    /// <summary>
    /// Filter by branch ID
    /// </summary>
    public string? BranchId { get; init; }

    /// <summary>
    /// Filter by product ID
    /// </summary>
    public string? ProductId { get; init; }

    /// <summary>
    /// Filter by availability status
    /// </summary>
    public bool? Available { get; init; }

    /// <summary>
    /// Filter by low stock products
    /// </summary>
    public bool? LowStock { get; init; }

    /// <summary>
    /// Free-text search
    /// </summary>
    public string? Search { get; init; }

    /// <summary>
    /// Filter by status
    /// </summary>
    public string? Status { get; init; }
}
