namespace ObleNia.Models;

/// <summary>
/// Request for creating or updating a customer group
/// </summary>
public sealed record CustomerGroupRequest
{
    /// <summary>
    /// Group name
    /// </summary>
    public required string Name { get; init; }

    /// <summary>
    /// Group description (optional)
    /// </summary>
    public string? Description { get; init; }
}
