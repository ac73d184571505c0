namespace ObleNia.Models;

/// <summary>
/// Represents a paginated brand list response.
/// </summary>
public sealed class BrandListResponse
{
    /// <summary>
    /// List of brands.
    /// </summary>
    public required List<BrandResponse> Data { get; init; }

    /// <summary>
    /// Current page number.
    /// </summary>
    public int Page { get; init; }

    /// <summary>
    /// Number of items per page.
    /// </summary>
    public int Limit { get; init; }

    /// <summary>
    /// Actual count of items returned in this response.
    /// </summary>
    public int Count { get; init; }

    /// <summary>
    /// Total number of brands matching the query across all pages.
    /// </summary>
    public int TotalCount { get; init; }

    /// <summary>
    /// Indicates whether there are more items to fetch.
    /// </summary>
    public bool HasNext { get; init; }

    /// <summary>
    /// Optional metadata object.
    /// </summary>
    public Dictionary<string, object>? Meta { get; init; }
}
