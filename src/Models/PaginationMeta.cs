using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Pagination details of a list response.
/// </summary>
public sealed class PaginationMeta
{
    public int Page { get; init; }

    public int PerPage { get; init; }

    [JsonPropertyName("total")]
    public int Total { get; init; }

    [JsonPropertyName("total_items")]
    public int TotalItems { get; init; }

    /// <summary>
    /// Total, or TotalItems when the server sends only that one.
    /// </summary>
    [JsonIgnore]
    public int ResolvedTotal => Total != 0 ? Total : TotalItems;

    public int TotalPages { get; init; }

    public bool HasNext { get; init; }

    public bool HasPrev { get; init; }
}
