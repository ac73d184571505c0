namespace ObleNia.Models;

/// <summary>
/// Paginated product catalog response envelope with metadata.
/// </summary>
public sealed class ProductListResponse
{
    /// <summary>Requested page number.</summary>
    public int Page { get; init; }

    /// <summary>Requested number of results per page.</summary>
    public int Limit { get; init; }

    /// <summary>Number of products on the current page.</summary>
    public int Count { get; init; }

    /// <summary>Total number of products matching filters.</summary>
    public int TotalCount { get; init; }

    /// <summary><c>true</c> if more pages exist.</summary>
    public bool HasNext { get; init; }

    /// <summary>The list of products on this page.</summary>
    public required List<ProductResponse> Data { get; init; }

    /// <summary>Optional cache metadata.</summary>
    public Dictionary<string, object>? Meta { get; init; }
}
