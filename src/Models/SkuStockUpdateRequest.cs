using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Request model to update stock quantity and availability of an existing SKU.
/// </summary>
public sealed class SkuStockUpdateRequest
{
    /// <summary>Product instance IVML identifier identifying which SKU to update.</summary>
    /// <example>550e8400-e29b-41d4-a716-446655440000</example>
    [JsonPropertyName("iv_id")]
    public required string IvId { get; init; }

    /// <summary>Branch/organization IVML identifier.</summary>
    /// <example>550e8400-e29b-41d4-a716-446655440001</example>
    [JsonPropertyName("branch_iv_id")]
    public required string BranchIvId { get; init; }

    /// <summary>New quantity to set. Min 0, max 999999.</summary>
    /// <example>50.0</example>
    [JsonPropertyName("qty")]
    public double? Qty { get; init; }

    /// <summary>Optional availability flag to force SKU availability status.</summary>
    [JsonPropertyName("available")]
    public bool? Available { get; init; }
}
