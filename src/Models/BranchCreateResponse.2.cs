using System;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Response object for branch creation operations.
/// </summary>
public sealed class BranchCreateResponse
{
    /// <summary>
    /// Gets the success status of the operation.
    /// </summary>
    [JsonPropertyName("success")]
    public bool Success { get; init; }

    /// <summary>
    /// Gets the response message describing the operation result.
    /// </summary>
    [JsonPropertyName("message")]
    public string Message { get; init; } = string.Empty;

    /// <summary>
    /// Gets the timestamp of when the operation was completed.
    /// </summary>
    [JsonPropertyName("timestamp")]
    [JsonConverter(typeof(ObleNia.Converters.CalrezoDateTimeConverter))]
    public DateTime Timestamp { get; init; }

    /// <summary>
    /// Gets the data payload containing branch creation results.
    /// </summary>
    [JsonPropertyName("data")]
    public BranchCreateData Data { get; init; } = new();
}
