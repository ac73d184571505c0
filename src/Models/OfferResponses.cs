/*
 * Shapes of offer API payloads. The create and update responses share the success, message and
 * data fields, the list response carries one page of offers with its paging numbers, and the query
 * record holds list filters. Attributes fix the JSON names of the response records; the query
 * record has none.
 */
using System.Text.Json.Serialization;

namespace ObleNia.Models;

public record OfferCreateResponse
{
    [JsonPropertyName("success")] public bool Success { get; init; }
    [JsonPropertyName("message")] public string Message { get; init; } = string.Empty;
    [JsonPropertyName("data")] public OfferResponse? Data { get; init; }
}

public record OfferUpdateResponse
{
    [JsonPropertyName("success")] public bool Success { get; init; }
    [JsonPropertyName("message")] public string Message { get; init; } = string.Empty;
    [JsonPropertyName("data")] public OfferResponse? Data { get; init; }
}

public record OfferListResponse
{
    /// <summary>
    /// The initializer gives an empty list, so a payload with no data field reads as no offers
    /// rather than null.
    /// </summary>
    [JsonPropertyName("data")] public List<OfferResponse> Data { get; init; } = [];
    [JsonPropertyName("page")] public int Page { get; init; }
    [JsonPropertyName("limit")] public int Limit { get; init; }
    [JsonPropertyName("total_count")] public int TotalCount { get; init; }
}

/// <summary>
/// Page and limit are always sent; the other filters only when set.
/// </summary>
public record OfferListQuery
{
    public int Page { get; init; } = 1;
    public int Limit { get; init; } = 20;
    public string? Sort { get; init; }
    public string? Status { get; init; }
    public string? OfferType { get; init; }
    public string? TargetScope { get; init; }
    public string? OrganizationAppId { get; init; }
    public string? TargetIvId { get; init; }
    public string? TargetBarcode { get; init; }
    public string? Search { get; init; }
    /// <summary>
    /// From and To are plain strings, so this record leaves their format to the caller.
    /// </summary>
    public string? From { get; init; }
    public string? To { get; init; }
    public bool? IsActive { get; init; }
    public bool? Synced { get; init; }
}
