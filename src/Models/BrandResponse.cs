using System.Text.Json.Serialization;
using ObleNia.Converters;

namespace ObleNia.Models;

/// <summary>
/// Represents a brand response.
/// </summary>
public sealed class BrandResponse
{
    /// <summary>
    /// Unique brand identifier.
    /// </summary>
    public required string Id { get; init; }

    /// <summary>
    /// Brand code identifier.
    /// </summary>
    public required string BrandCode { get; init; }

    /// <summary>
    /// Brand name in English.
    /// </summary>
    public string? NameEn { get; init; }

    /// <summary>
    /// Brand name in Arabic.
    /// </summary>
    public string? NameAr { get; init; }

    /// <summary>
    /// Brand image URL or identifier.
    /// </summary>
    public string? Image { get; init; }

    /// <summary>
    /// List of product identifiers associated with this brand.
    /// </summary>
    public List<string>? Products { get; init; }

    /// <summary>
    /// Number of products associated with this brand.
    /// </summary>
    public int ProductCount { get; init; }

    /// <summary>
    /// Date and time when the brand was created.
    /// </summary>
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Created { get; init; }

    /// <summary>
    /// Date and time when the brand was last updated.
    /// </summary>
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Updated { get; init; }

    /// <summary>
    /// Organization UUID that owns this brand.
    /// </summary>
    public string? OrganizationId { get; init; }
}
