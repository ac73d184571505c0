namespace ObleNia.Services;

/// <summary>
/// Request parameters for creating or updating a customer
/// </summary>
public sealed record CustomerRequest
{
    /// <summary>
    /// Customer first name (required)
    /// </summary>
    public required string FirstName { get; init; }

    /// <summary>
    /// Customer last name (required)
    /// </summary>
    public required string LastName { get; init; }

    /// <summary>
    /// Customer email address
    /// </summary>
    public string? Email { get; init; } = string.Empty;

    /// <summary>
    /// Customer phone number
    /// </summary>
    public string? Phone { get; init; } = string.Empty;

    /// <summary>
    /// Customer birthdate
    /// </summary>
    public string? Birthdate { get; init; }

    /// <summary>
    /// Customer gender
    /// </summary>
    public string? Gender { get; init; }

    /// <summary>
    /// Customer type (e.g., individual, corporate, vip)
    /// </summary>
    public string? Type { get; init; }

    /// <summary>
    /// Customer status (e.g., active, inactive, banned)
    /// </summary>
    public string? Status { get; init; }

    /// <summary>
    /// List of customer group IDs the customer belongs to
    /// </summary>
    public List<string>? GroupIds { get; init; }
}
