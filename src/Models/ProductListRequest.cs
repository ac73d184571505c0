namespace ObleNia.Models;

/// <summary>
/// User-friendly request model for <c>GET /v1/products</c>.
/// </summary>
public record ProductListRequest
{
    /// <summary>
    /// Page number for pagination (1-based). Default is <c>1</c>.
    /// </summary>
    public int Page { get; init; } = 1;

    /// <summary>
    /// Number of results per page. Default is <c>50</c>.
    /// </summary>
    public int Limit { get; init; } = 50;

    /// <summary>Optional filter by active/inactive status.</summary>
    public bool? Enabled { get; init; }

    /// <summary>Optional filter by category UUID.</summary>
    public string? CategoryId { get; init; }

    /// <summary>Optional filter by brand UUID.</summary>
    public string? BrandId { get; init; }

    /// <summary>Optional free-text search across product names, SKUs, and barcodes.</summary>
    public string? Search { get; init; }

    /// <summary>Optional filter by product status.</summary>
    public string? Status { get; init; }

    /// <summary>Optional filter for fast-moving products.</summary>
    public bool? IsFastMoving { get; init; }

    /// <summary>Optional filter for refrigerated products.</summary>
    public bool? IsRefrigerated { get; init; }

    /// <summary>Optional filter for Quick Commerce eligible products.</summary>
    public bool? IsQuickCommerce { get; init; }
}
