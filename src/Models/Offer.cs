/*
 * Defines the JSON contracts for offers. OfferStatusUpdate is a partial status change, and
 * OfferBulkRequest wraps a list of offer requests. OfferBulkResponse is the result envelope: its
 * data part reports processed and failed counts, the resulting ids, and per-item errors located by
 * index and an optional offer id.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

public record OfferStatusUpdate
{
    /// <summary>
    /// Both fields are nullable, so a client can send just one of them; an omitted key stays null
    /// rather than becoming false.
    /// </summary>
    [JsonPropertyName("status")] public string? Status { get; init; }
    [JsonPropertyName("is_active")] public bool? IsActive { get; init; }
}

public record OfferBulkRequest
{
    [JsonPropertyName("offers")] public List<OfferRequest> Offers { get; init; } = [];
}

public record OfferBulkError
{
    [JsonPropertyName("offer_id")] public string? OfferId { get; init; }
    [JsonPropertyName("index")] public int Index { get; init; }
    [JsonPropertyName("error")] public string Error { get; init; } = string.Empty;
}

public record OfferBulkResponseData
{
    [JsonPropertyName("processed")] public int Processed { get; init; }
    [JsonPropertyName("failed")] public int Failed { get; init; }
    /// <summary>
    /// The lists default to empty, so they serialize as [] instead of null when nothing was set.
    /// </summary>
    [JsonPropertyName("offer_ids")] public List<string> OfferIds { get; init; } = [];
    [JsonPropertyName("errors")] public List<OfferBulkError> Errors { get; init; } = [];
}

public record OfferBulkResponse
{
    [JsonPropertyName("success")] public bool Success { get; init; }
    [JsonPropertyName("message")] public string Message { get; init; } = string.Empty;
    [JsonPropertyName("timestamp")] public DateTime Timestamp { get; init; }
    [JsonPropertyName("data")] public OfferBulkResponseData Data { get; init; } = new();
}
