/*
 * Describes one branch under snake_case JSON names. It pairs English and Arabic names with
 * location, status, contact, media, map and vendor identifiers, working hours and timestamps.
 * Created and Updated are read and written through CalrezoDateTimeConverter instead of the default
 * DateTime handling.
 */
using System.Text.Json.Serialization;
using ObleNia.Converters;

namespace ObleNia.Models;

/// <summary>
/// Represents a single branch resource.
/// </summary>
public sealed class BranchResponse
{
    [JsonPropertyName("id")]
    public string Id { get; init; } = string.Empty;

    [JsonPropertyName("iv_id")]
    public string IvId { get; init; } = string.Empty;

    [JsonPropertyName("name_en")]
    public string NameEn { get; init; } = string.Empty;

    [JsonPropertyName("name_ar")]
    public string NameAr { get; init; } = string.Empty;

    /// <summary>
    /// Location starts as a new instance, so a payload without this key still yields a non-null
    /// object.
    /// </summary>
    [JsonPropertyName("location")]
    public Location Location { get; init; } = new();

    /// <summary>
    /// The flat latitude and longitude stay alongside Location and are still serialized under their
    /// own keys. The Obsolete marks only raise compiler warnings.
    /// </summary>
    [JsonPropertyName("latitude")]
    [Obsolete("Use Location.Lat instead")]
    public double? Latitude { get; init; }

    [JsonPropertyName("longitude")]
    [Obsolete("Use Location.Lon instead")]
    public double? Longitude { get; init; }

    /// <summary>
    /// Status is a free string that defaults to "New", unlike the BranchStatus enum that list
    /// requests filter on.
    /// </summary>
    [JsonPropertyName("status")]
    public string Status { get; init; } = "New";

    [JsonPropertyName("active")]
    public bool Active { get; init; }

    [JsonPropertyName("is_primary")]
    public bool IsPrimary { get; init; }

    [JsonPropertyName("email")]
    public string? Email { get; init; }

    [JsonPropertyName("banner_image")]
    public string? BannerImage { get; init; }

    [JsonPropertyName("hero_image")]
    public string? HeroImage { get; init; }

    [JsonPropertyName("photos")]
    public List<string>? Photos { get; init; }

    [JsonPropertyName("google_maps_id")]
    public string? GoogleMapsId { get; init; }

    [JsonPropertyName("apple_maps_id")]
    public string? AppleMapsId { get; init; }

    [JsonPropertyName("working_hours")]
    public WorkingHours? WorkingHours { get; init; }

    [JsonPropertyName("working_hours_periods")]
    public List<WorkingHoursPeriod>? WorkingHoursPeriods { get; init; }

    [JsonPropertyName("vendor_ids")]
    public Dictionary<string, string>? VendorIds { get; init; }

    [JsonPropertyName("hash")]
    public string? Hash { get; init; }

    [JsonPropertyName("created")]
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Created { get; init; }

    [JsonPropertyName("updated")]
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Updated { get; init; }

    [JsonPropertyName("organization_id")]
    public string? OrganizationId { get; init; }
}
