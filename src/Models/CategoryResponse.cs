using System.Text.Json.Serialization;
using ObleNia.Converters;

namespace ObleNia.Models;

/// <summary>
/// Represents a category response.
/// </summary>
public sealed class CategoryResponse
{
    /// <summary>
    /// Unique category identifier.
    /// </summary>
    public required string Id { get; init; }

    /// <summary>
    /// Category code identifier.
    /// </summary>
    public required string Code { get; init; }

    /// <summary>
    /// Category name in English.
    /// </summary>
    public string? NameEn { get; init; }

    /// <summary>
    /// Category name in Arabic.
    /// </summary>
    public string? NameAr { get; init; }

    /// <summary>
    /// Category image URL or identifier.
    /// </summary>
    public string? Image { get; init; }

    /// <summary>
    /// Parent category ID.
    /// </summary>
    public string? Parent { get; init; }

    /// <summary>
    /// Ancestor IDs from root down to this category.
    /// </summary>
    public List<string>? Path { get; init; }

    /// <summary>
    /// Direct child category ids.
    /// </summary>
    public List<string>? Children { get; init; }

    /// <summary>
    /// Number of direct child categories.
    /// </summary>
    public int ChildCount { get; init; }

    /// <summary>
    /// Nesting level (0 = root).
    /// </summary>
    public int Depth { get; init; }

    /// <summary>
    /// Product ids linked to this category.
    /// </summary>
    public List<string>? ProductIds { get; init; }

    /// <summary>
    /// Number of products linked to this category.
    /// </summary>
    public int ProductCount { get; init; }

    /// <summary>
    /// Date and time when the category was created.
    /// </summary>
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Created { get; init; }

    /// <summary>
    /// Date and time when the category was last updated.
    /// </summary>
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Updated { get; init; }

    /// <summary>
    /// Organization UUID that owns this category.
    /// </summary>
    public string? OrganizationId { get; init; }
}
