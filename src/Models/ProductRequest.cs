/*
 * Request model for a product, with length and range limits declared as data annotations. These
 * attributes only take effect when a validator runs over the object; the object itself checks
 * nothing when it is built. The three string lists are backed by readonly fields and never end up
 * null.
 */
namespace ObleNia.Models;

using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

/// <summary>
/// Request model for creating or updating a product.
/// </summary>
public sealed class ProductRequest
{
    /// <summary>
    /// The backing fields start as empty lists. The init accessors below replace them with the
    /// given value, or with a new empty list when that value is null.
    /// </summary>
    private readonly List<string> _generics = [];
    private readonly List<string> _relatedSkus = [];
    private readonly List<string> _secondaryImagesUrls = [];

    /// <summary>
    /// IvId is required twice. The compiler demands it in initializers, and RequiredAttribute also
    /// fails validation on null, empty or whitespace text.
    /// </summary>
    [Required]
    [MaxLength(100)]
    public required string IvId { get; init; }

    [MaxLength(500)]
    public string? NameEn { get; init; }

    [MaxLength(500)]
    public string? NameAr { get; init; }

    [MaxLength(2000)]
    public string? DescEn { get; init; }

    [MaxLength(2000)]
    public string? DescAr { get; init; }

    [MaxLength(50)]
    public string? BrandId { get; init; }

    [MaxLength(50)]
    public string? CategoryId { get; init; }

    public string? Barcode { get; init; }
    public string? Gtin { get; init; }
    public string? Asin { get; init; }
    /// <summary>
    /// RangeAttribute skips null values, so a missing price passes. A value of 0 or below fails,
    /// since the lower bound is 0.01.
    /// </summary>
    [Range(0.01, double.MaxValue)]
    public double? AveragePrice { get; init; }
    [Range(0.01, double.MaxValue)]
    public double? AveragePriceAfterVat { get; init; }
    /// <summary>
    /// The range is inclusive, so 15 passes and 100.5 fails.
    /// </summary>
    [Range(0, 100)]
    public double? VatValue { get; init; }
    public bool? IsEnabled { get; init; }
    public bool? IsPom { get; init; }
    /// <summary>
    /// IsMedicine is a non-nullable double with an explicit JSON name, unlike the bool? flags. It
    /// is 0 when it is not set.
    /// </summary>
    [JsonPropertyName("is_medicine")]
    public double IsMedicine { get; init; }
    public bool? IsRefrigerated { get; init; }
    public bool? IsBreakable { get; init; }
    public bool? IsRestricted { get; init; }
    public bool? IsFastMoving { get; init; }
    public bool? IsQuickCommerce { get; init; }
    public bool? IsShippable { get; init; }
    public bool? IsWasfaty { get; init; }
    public string? HeroImageUrl { get; init; }
    public List<string> SecondaryImagesUrls
    {
        get => _secondaryImagesUrls;
        // A non-null list is stored as the same instance, so later changes the caller makes to
        // that list show up here.
        init => _secondaryImagesUrls = value ?? [];
    }
    public List<string> RelatedSkus { get => _relatedSkus; init => _relatedSkus = value ?? []; }
    public List<string> Generics { get => _generics; init => _generics = value ?? []; }

    [MaxLength(200)]
    public string? Generic { get; init; }

    [MaxLength(50)]
    public string? SfdaCode { get; init; }

    [MaxLength(20)]
    public string? HsaCode { get; init; }

    [MaxLength(50)]
    public string? Nsku { get; init; }

    [Range(0, 100)]
    public double? Buffer { get; init; }

    /// <summary>
    /// SitemapPriority must lie between 0 and 1 inclusive, for example 0.8, when it is present.
    /// </summary>
    [Range(0, 1)]
    public double? SitemapPriority { get; init; }
}
