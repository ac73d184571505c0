using System.Text.Json.Serialization;
using ObleNia.Models;

namespace ObleNia.Services;

public class SkuListResponse
{
    /// <summary>
    /// Items is an alias over Data, so the JSON items array and the ignored Data property always
    /// hold the same list.
    /// </summary>
    [JsonPropertyName("items")]
    public List<SkuResponse> Items
    {
        get => Data;
        init => Data = value;
    }

    [JsonPropertyName("page")]
    public int Page { get; init; }

    [JsonPropertyName("perPage")]
    public int PerPage { get; init; }

    [JsonPropertyName("totalItems")]
    public int TotalItems { get; init; }

    [JsonPropertyName("totalPages")]
    public int TotalPages { get; init; }

    [JsonPropertyName("stats")]
    public SkuStats? Stats { get; init; }

    [JsonPropertyName("success")]
    public bool Success { get; init; }

    [JsonPropertyName("message")]
    public string? Message { get; init; }

    [JsonPropertyName("meta")]
    public Dictionary<string, object>? Meta { get; init; }

    /// <summary>
    /// Defaults to an empty list, so Count and the items alias are never null when the payload
    /// omits items.
    /// </summary>
    [JsonIgnore]
    public List<SkuResponse> Data { get; init; } = new();

    [JsonIgnore]
    public int Limit => PerPage;

    [JsonIgnore]
    public int Count => Data.Count;

    [JsonIgnore]
    public int TotalCount => TotalItems;

    /// <summary>
    /// For example, page 3 of 3 gives false; with zero total pages any page is false.
    /// </summary>
    [JsonIgnore]
    public bool HasNext => Page < TotalPages;
}
