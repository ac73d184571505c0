namespace ObleNia.Models;

using System.Text.Json;

/// <summary>
/// Response for listing customer groups
/// </summary>
public sealed class CustomerGroupListResponse
{
    /// <summary>
    /// Array of customer groups
    /// </summary>
    public required IReadOnlyList<CustomerGroup> Data { get; init; }

    /// <summary>
    /// Total count of groups
    /// </summary>
    public int Count { get; init; }

    /// <summary>
    /// Metadata
    /// </summary>
    public Dictionary<string, object>? Meta { get; init; }
}
