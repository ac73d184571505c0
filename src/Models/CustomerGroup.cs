using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Represents a customer group record.
/// </summary>
public sealed record CustomerGroup
{
    /// <summary>
    /// The ID of the group
    /// </summary>
    [JsonPropertyName("id")]
    [RegularExpression(@"^r[a-f0-9]{14}$", ErrorMessage = "Invalid group ID format")]
    public required string Id { get; init; } = string.Empty;

    /// <summary>
    /// The name of the group
    /// </summary>
    [JsonPropertyName("name")]
    [Required(ErrorMessage = "Group name is required")]
    [MaxLength(200, ErrorMessage = "Name cannot exceed 200 characters")]
    [MinLength(1, ErrorMessage = "Name cannot be empty")]
    public required string Name { get; init; } = string.Empty;

    /// <summary>
    /// Description of the group
    /// </summary>
    [JsonPropertyName("description")]
    [MaxLength(1000, ErrorMessage = "Description cannot exceed 1000 characters")]
    public string? Description { get; init; }

    /// <summary>
    /// The date the group was created
    /// </summary>
    [JsonPropertyName("created")]
    public string Created { get; init; } = string.Empty;

    /// <summary>
    /// The date the group was last updated.
    /// </summary>
    [JsonPropertyName("updated")]
    public string Updated { get; init; } = string.Empty;

    /// <summary>
    /// How many customers are in the group
    /// </summary>
    [JsonPropertyName("customer_count")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    [Range(0, int.MaxValue, ErrorMessage = "Customer count cannot be negative")]
    public int? CustomerCount { get; init; }
}
