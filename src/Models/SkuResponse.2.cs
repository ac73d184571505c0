using ObleNia.Converters;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Represents a SKU — a product-branch association with branch-specific price, stock, and availability.
/// </summary>
public sealed class SkuResponse
{
    /// <summary>Unique identifier for this SKU.</summary>
    /// <example>550e8400-e29b-41d4-a716-446655440000</example>
    public string? Id { get; init; }

    /// <summary>Product instance IVML identifier for this SKU instance.</summary>
    public string? IvId { get; init; }

    /// <summary>Branch/organization unique identifier.</summary>
    public string? BranchId { get; init; }

    /// <summary>Branch IVML identifier.</summary>
    public string? BranchIvId { get; init; }

    /// <summary>Product identifier this SKU belongs to.</summary>
    public string? ProductId { get; init; }

    /// <summary>Product IVML identifier.</summary>
    public string? ProductIvId { get; init; }

    /// <summary>Category identifier for organizational grouping.</summary>
    public string? CategoryId { get; init; }

    /// <summary>Instance-specific barcode override.</summary>
    /// <example>6291008248498-GARDEN1</example>
    public string? Barcode { get; init; }

    /// <summary>Global Trade Item Number (GTIN/EAN).</summary>
    public string? Gtin { get; init; }

    /// <summary>Instance-specific price override for this branch.</summary>
    public double? Price { get; init; }

    /// <summary>Current stock quantity on hand.</summary>
    public double? Qty { get; init; }

    /// <summary>Maximum allowed quantity (ceiling).</summary>
    public double? MaxQty { get; init; }

    /// <summary>Safety buffer quantity subtracted from available qty.</summary>
    public double? Buffer { get; init; }

    /// <summary>Quantity level at which reorder alerts trigger.</summary>
    public double? ReorderThreshold { get; init; }

    /// <summary>True if SKU is currently available (qty &gt; 0, not at reorder threshold, not inactive).</summary>
    public bool Available { get; init; }

    /// <summary>Amazon SKU identifier (if listed on Amazon).</summary>
    public string? AmazonSku { get; init; }

    /// <summary>Amazon ASIN product identifier (if listed).</summary>
    public string? AmazonAsin { get; init; }

    /// <summary>Noon NSKU marketplace identifier (if listed).</summary>
    public string? NoonNsku { get; init; }

    /// <summary>Noon ZSKU marketplace identifier (if listed).</summary>
    public string? NoonZsku { get; init; }

    /// <summary>Salla e-commerce platform product identifier (if listed).</summary>
    public string? SallaId { get; init; }

    /// <summary>Zid e-commerce platform product identifier (if listed).</summary>
    public string? ZidId { get; init; }

    /// <summary>Universal identifier used for customer references.</summary>
    public string? UId { get; init; }

    /// <summary>MD5 hash of stable product/SKU/catalog fields. Changes when catalog data changes.</summary>
    public string? Hash { get; init; }

    /// <summary>UTC timestamp when this SKU was created.</summary>
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Created { get; init; }

    /// <summary>UTC timestamp when this SKU was last updated.</summary>
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Updated { get; init; }

    /// <summary>Organization unique identifier this SKU belongs to.</summary>
    public string? OrganizationId { get; init; }
}
