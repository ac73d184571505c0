namespace ObleNia.Services;

/// <summary>
/// Request parameters for listing customers with filtering, sorting and pagination
/// </summary>
public sealed record CustomerListRequest
{
    /// <summary>
    /// Page number (starts from 1)
    /// </summary>
    public int Page
    {
        get => _page;
        // Out-of-range pages are raised rather than rejected, so 0 or -3 becomes page 1.
        init => _page = Math.Max(1, value);
    }
    /// <summary>
    /// This default holds only when Page is left out; an assigned value goes through the floor
    /// above.
    /// </summary>
    private readonly int _page = 1;

    /// <summary>
    /// Number of items per page (1-100)
    /// </summary>
    public int Limit
    {
        get => _limit;
        // Clamped into 1..100 with no error, so 0 becomes 1 and 500 becomes 100.
        init => _limit = Math.Clamp(value, 1, 100);
    }
    /// <summary>
    /// This default of 50 holds only when Limit is not set.
    /// </summary>
    private readonly int _limit = 50;

    /// <summary>
    /// Search query for first name, last name, email or phone
    /// </summary>
    public string? Search { get; init; }

    /// <summary>
    /// Filter by customer status (active, inactive, banned)
    /// </summary>
    public string? Status { get; init; }

    /// <summary>
    /// Filter by customer type (individual, corporate, vip)
    /// </summary>
    public string? Type { get; init; }

    /// <summary>
    /// Filter by email address (exact match)
    /// </summary>
    public string? Email { get; init; }

    /// <summary>
    /// Filter by phone number (exact match)
    /// </summary>
    public string? Phone { get; init; }

    /// <summary>
    /// Sort field (created, -created, name, -name)
    /// </summary>
    public string? Sort { get; init; } = "-created";

    /// <summary>
    /// Filter by creation date from (inclusive)
    /// </summary>
    public DateTime? CreatedFrom { get; init; }

    /// <summary>
    /// Filter by creation date to (inclusive)
    /// </summary>
    public DateTime? CreatedTo { get; init; }
}
