/*
 * Holds one page of branches with optional pagination data and a free-form meta map. Branches
 * starts as an empty list when it is not set.
 */
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Envelope for branch list responses.
/// </summary>
public sealed class BranchListResponse
{
    [JsonPropertyName("branches")]
    public List<BranchResponse> Branches { get; init; } = new();

    [JsonPropertyName("pagination")]
    public PaginationMeta? Pagination { get; init; }

    [JsonPropertyName("meta")]
    public Dictionary<string, object>? Meta { get; init; }
}
