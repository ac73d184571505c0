/*
 * Holds the query parameters for listing branches. The range and length attributes check each
 * property on its own, and Validate adds rules that span fields: the coordinate pair and the
 * allowed sort values.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Query parameters for listing branches.
/// </summary>
public sealed record BranchListRequest : IValidatableObject
{
    [Range(1, int.MaxValue)]
    public int Page { get; set; } = 1;

    [Range(1, 100)]
    public int Limit { get; set; } = 20;

    public string Sort { get; set; } = "-created";

    public bool? Active { get; set; }

    /// <summary>
    /// Status binds from the enum member's name written as a JSON string, not from its number.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter<BranchStatus>))]
    public BranchStatus? Status { get; set; }

    [MaxLength(100)]
    public string? Search { get; set; }

    public string? Type { get; set; }

    [Range(-90, 90)]
    public double? NearLat { get; set; }

    [Range(-180, 180)]
    public double? NearLon { get; set; }

    [Range(0.1, 100.0)]
    public double RadiusKm { get; set; } = 10.0;

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // Only one coordinate present fails, while both or neither pass. For example, NearLat 24.7
        // with NearLon null gives one error that names both members.
        if ((NearLat.HasValue && !NearLon.HasValue) || (!NearLat.HasValue && NearLon.HasValue))
        {
            yield return new ValidationResult(
                "Both NearLat and NearLon must be provided for proximity search",
                [nameof(NearLat), nameof(NearLon)]);
        }

        // Each sort field is allowed bare or with a leading minus. An empty or whitespace Sort
        // skips this check. The array lookup is case-sensitive, so "Name_en" fails.
        var validSorts = new[] { "created", "-created", "updated", "-updated", "name_en", "-name_en", "name_ar", "-name_ar" };
        if (!string.IsNullOrWhiteSpace(Sort) && !validSorts.Contains(Sort))
        {
            yield return new ValidationResult(
                $"Invalid sort field. Valid options: {string.Join(", ", validSorts)}",
                [nameof(Sort)]);
        }
    }
}
