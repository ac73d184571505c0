using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Represents a category create/update request.
/// </summary>
public sealed class CategoryRequest
{
    /// <summary>
    /// Unique category code identifier.
    /// </summary>
    [Required]
    [MaxLength(50)]
    [MinLength(1)]
    [JsonPropertyName("code")]
    public required string Code { get; init; }

    /// <summary>
    /// Category name in English.
    /// </summary>
    [MaxLength(200)]
    public string? NameEn { get; init; }

    /// <summary>
    /// Category name in Arabic.
    /// </summary>
    [MaxLength(200)]
    public string? NameAr { get; init; }

    /// <summary>
    /// Category image URL or identifier.
    /// </summary>
    public string? Image { get; init; }

    /// <summary>
    /// Parent category identifier.
    /// </summary>
    [MaxLength(50)]
    public string? Parent { get; init; }

    /// <summary>
    /// List of product identifiers associated with this category.
    /// </summary>
    public List<string>? ProductIds { get; init; }
}
