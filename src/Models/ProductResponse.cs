/*
 * Response model for a product record. It repeats the request fields and adds server-side ones
 * such as Id, the image file names, Hash, the timestamps and OrganizationId. Created and Updated
 * are read through a custom JSON converter rather than the default DateTime handling.
 */
namespace ObleNia.Models;

using System.Text.Json.Serialization;
using ObleNia.Converters;

/// <summary>Response model for product records.</summary>
public sealed class ProductResponse
{
    /// <summary>
    /// The compiler requires Id and IvId in initializers; every other member is optional.
    /// </summary>
    public required string Id { get; init; }
    public required string IvId { get; init; }
    public string? NameEn { get; init; }
    public string? NameAr { get; init; }
    public string? DescEn { get; init; }
    public string? DescAr { get; init; }
    public string? BrandId { get; init; }
    public string? CategoryId { get; init; }
    public string? Barcode { get; init; }
    public string? Gtin { get; init; }
    public string? Asin { get; init; }
    public double? AveragePrice { get; init; }
    public double? AveragePriceAfterVat { get; init; }
    public double? VatValue { get; init; }
    /// <summary>
    /// The flags are non-nullable here, unlike the request's bool? flags, so a flag that is not set
    /// reads as false.
    /// </summary>
    public bool IsEnabled { get; init; }
    public bool IsPom { get; init; }
    public bool IsRefrigerated { get; init; }
    public bool IsBreakable { get; init; }
    public bool IsRestricted { get; init; }
    public bool IsFastMoving { get; init; }
    public bool IsQuickCommerce { get; init; }
    public bool IsShippable { get; init; }
    public bool IsWasfaty { get; init; }
    public string? HeroImageUrl { get; init; }
    public string? HeroImageFile { get; init; }
    /// <summary>
    /// Unlike ProductRequest, the lists here are nullable, so a missing list stays null and needs a
    /// check before it is enumerated.
    /// </summary>
    public List<string>? SecondaryImagesUrls { get; init; }
    public List<string>? SecondaryImagesFiles { get; init; }
    public List<string>? RelatedSkus { get; init; }
    public List<string>? Generics { get; init; }
    public string? Generic { get; init; }
    public string? SfdaCode { get; init; }
    public string? HsaCode { get; init; }
    public string? Nsku { get; init; }
    public double? Buffer { get; init; }
    public double? SitemapPriority { get; init; }
    public string? Hash { get; init; }
    /// <summary>
    /// Both timestamps use CalrezoDateTimeConverter instead of the built-in DateTime handling.
    /// </summary>
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Created { get; init; }
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Updated { get; init; }
    /// <summary>
    /// OrganizationId is nullable, so a record may come without one.
    /// </summary>
    public string? OrganizationId { get; init; }
}
