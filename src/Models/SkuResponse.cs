/*
 * Immutable record of one SKU's identifiers, stock figures, sales-channel ids and timestamps,
 * filled through init-only properties when it is deserialized; it has no behaviour of its own.
 */
using System.Text.Json.Serialization;
using ObleNia.Converters;

namespace ObleNia.Models;

public sealed record SkuResponse
{
    public string Id { get; init; }

    public string IvId { get; init; }

    public string BranchId { get; init; }

    public string BranchIvId { get; init; }

    public string ProductId { get; init; }

    public string? ProductIvId { get; init; }

    public string? CategoryId { get; init; }

    public string? Barcode { get; init; }

    public string? Gtin { get; init; }

    /// <summary>
    /// Numeric fields are nullable doubles, so a missing value stays null rather than becoming
    /// zero.
    /// </summary>
    public double? Price { get; init; }

    public double? Qty { get; init; }

    public double? MaxQty { get; init; }

    public double? Buffer { get; init; }

    public double? ReorderThreshold { get; init; }

    /// <summary>
    /// Unlike the numeric fields, Available is a plain bool, so an absent value reads as false.
    /// </summary>
    public bool Available { get; init; }

    public string? AmazonSku { get; init; }

    public string? AmazonAsin { get; init; }

    public string? NoonNsku { get; init; }

    public string? NoonZsku { get; init; }

    public string? SallaId { get; init; }

    public string? ZidId { get; init; }

    public string? UId { get; init; }

    public string? Hash { get; init; }

    /// <summary>
    /// Dates go through CalrezoDateTimeConverter rather than the default reader; an absent value
    /// stays DateTime.MinValue.
    /// </summary>
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Created { get; init; }

    /// <summary>
    /// Updated is read by the same converter as Created.
    /// </summary>
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Updated { get; init; }

    public string OrganizationId { get; init; }
}
