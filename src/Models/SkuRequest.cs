using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace ObleNia.Models;

/// <summary>
/// Request model for SKU (product-branch association) operations.
/// Used for both create and full-replace update semantics.
/// </summary>
public sealed class SkuRequest
{
    /// <summary>Branch/organization IVML unique identifier.</summary>
    /// <example>550e8400-e29b-41d4-a716-446655440010</example>
    [JsonPropertyName("branch_iv_id")]
    [Required]
    public required string BranchIvId { get; init; }

    /// <summary>Product instance identifier (IVML ID for this SKU).</summary>
    [JsonPropertyName("iv_id")]
    [Required]
    public required string IvId { get; init; }

    /// <summary>Product-level IVML identifier linking to this SKU.</summary>
    [JsonPropertyName("product_iv_id")]
    public required string ProductIvId { get; init; }

    /// <summary>Category ID for this SKU instance (may differ from product category).</summary>
    [JsonPropertyName("category_id")]
    public string? CategoryId { get; init; }

    /// <summary>Instance-specific barcode override.</summary>
    /// <example>6291008248498-GARDEN1</example>
    [JsonPropertyName("barcode")]
    public string? Barcode { get; init; }

    /// <summary>Global Trade Item Number (GTIN/EAN) override.</summary>
    [JsonPropertyName("gtin")]
    public string? Gtin { get; init; }

    /// <summary>Initial price for this branch. Must match pattern: max 11 digits, 4 decimals.</summary>
    [JsonPropertyName("price")]
    public double? Price { get; init; }

    /// <summary>Initial stock quantity (0-999999).</summary>
    [JsonPropertyName("qty")]
    public double? Qty { get; init; }

    /// <summary>Maximum allowed quantity/ceiling.</summary>
    [JsonPropertyName("max_qty")]
    public double? MaxQty { get; init; }

    /// <summary>Safety buffer quantity subtracted from available.</summary>
    [JsonPropertyName("buffer")]
    public double? Buffer { get; init; }

    /// <summary>Quantity level at which reorder alerts trigger.</summary>
    [JsonPropertyName("reorder_threshold")]
    public double? ReorderThreshold { get; init; }

    /// <summary>Explicit availability flag (overrides auto-calculated availability).</summary>
    [JsonPropertyName("available")]
    public bool? Available { get; init; }

    /// <summary>Seller SKU for Amazon marketplace (if list on Amazon).</summary>
    [JsonPropertyName("amazon_sku")]
    public string? AmazonSku { get; init; }

    /// <summary>Amazon ASIN product identifier (if list on Amazon).</summary>
    [JsonPropertyName("amazon_asin")]
    public string? AmazonAsin { get; init; }

    /// <summary>Noon NSKU marketplace identifier (if list on Noon).</summary>
    [JsonPropertyName("noon_nsku")]
    public string? NoonNsku { get; init; }

    /// <summary>Noon ZSKU marketplace identifier (if list on Noon).</summary>
    [JsonPropertyName("noon_zsku")]
    public string? NoonZsku { get; init; }

    /// <summary>Salla e-commerce platform product identifier.</summary>
    [JsonPropertyName("salla_id")]
    public string? SallaId { get; init; }

    /// <summary>Zid e-commerce platform product identifier.</summary>
    [JsonPropertyName("zid_id")]
    public string? ZidId { get; init; }

    /// <summary>Universal identifier (customer reference).</summary>
    [JsonPropertyName("u_id")]
    public string? UId { get; init; }
}
