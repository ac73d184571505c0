/*
 * Models the reply to a branch update: a success flag, a message, a timestamp parsed by
 * CalrezoDateTimeConverter, and a data object that carries only the branch's iv_id.
 */
using System.Text.Json.Serialization;
using ObleNia.Converters;

namespace ObleNia.Models;

/// <summary>
/// API response for updating a branch.
/// </summary>
public sealed class BranchUpdateResponse
{
    [JsonPropertyName("success")]
    public bool Success { get; init; }

    [JsonPropertyName("message")]
    public string Message { get; init; } = string.Empty;

    [JsonPropertyName("timestamp")]
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Timestamp { get; init; }

    /// <summary>
    /// Data defaults to an empty instance, so reading Data.IvId does not hit null when the key is
    /// absent.
    /// </summary>
    [JsonPropertyName("data")]
    public BranchUpdateData Data { get; init; } = new();
}

/// <summary>
/// Data in update response.
/// </summary>
public sealed class BranchUpdateData
{
    [JsonPropertyName("iv_id")]
    public string IvId { get; init; } = string.Empty;
}
