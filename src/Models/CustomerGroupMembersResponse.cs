namespace ObleNia.Models;

using System.Text.Json;

/// <summary>
/// Response for listing customers in a group
/// </summary>
public sealed class CustomerGroupMembersResponse
{
    /// <summary>
    /// Array of customers in the group
    /// </summary>
    public required IReadOnlyList<Customer> Data { get; init; }

    /// <summary>
    /// Total count of customers in group
    /// </summary>
    public int Count { get; init; }

    /// <summary>
    /// Group ID
    /// </summary>
    public required string GroupId { get; init; }

    /// <summary>
    /// Metadata
    /// </summary>
    public Dictionary<string, object>? Meta { get; init; }
}
