using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Represents a brand create/update request.
/// </summary>
public sealed class BrandRequest
{
    /// <summary>
    /// Unique brand code identifier.
    /// </summary>
    [Required]
    [MaxLength(50)]
    [MinLength(1)]
    [JsonPropertyName("brand_code")]
    public required string BrandCode { get; init; }

    /// <summary>
    /// Brand name in English.
    /// </summary>
    [MaxLength(200)]
    public string? NameEn { get; init; }

    /// <summary>
    /// Brand name in Arabic.
    /// </summary>
    [MaxLength(200)]
    public string? NameAr { get; init; }

    /// <summary>
    /// Brand image URL or identifier.
    /// </summary>
    public string? Image { get; init; }

    /// <summary>
    /// List of product identifiers associated with this brand.
    /// </summary>
    public List<string>? Products { get; init; }
}
