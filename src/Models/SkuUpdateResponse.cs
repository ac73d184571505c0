/*
 * Reply to a SKU update: message, success flag and timestamp wrapping data with the updated iv_id
 * and an untyped Updated value.
 */
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

public sealed class SkuUpdateResponse
{
    public required string Message { get; init; }

    public required SkuUpdateData Data { get; init; }

    public bool Success { get; init; }

    public required string Timestamp { get; init; }
}

public sealed class SkuUpdateData
{
    public required string IvId { get; init; }

    public object? Updated { get; init; }
}
