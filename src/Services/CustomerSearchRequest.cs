namespace ObleNia.Services;

/// <summary>
/// Request parameters for searching customers
/// </summary>
public sealed record CustomerSearchRequest
{
    /// <summary>
    /// General search query to search across first name, last name, and email
    /// </summary>
    public string? Query { get; init; }

    /// <summary>
    /// Search by first name
    /// </summary>
    public string? FirstName { get; init; }

    /// <summary>
    /// Search by last name
    /// </summary>
    public string? LastName { get; init; }

    /// <summary>
    /// Search by email
    /// </summary>
    public string? Email { get; init; }

    /// <summary>
    /// Search by phone number
    /// </summary>
    public string? Phone { get; init; }

    /// <summary>
    /// Filter by customer status (supports multiple values)
    /// </summary>
    public IReadOnlyList<string>? Status { get; init; }

    /// <summary>
    /// Filter by customer type (supports multiple values)
    /// </summary>
    public IReadOnlyList<string>? Type { get; init; }

    /// <summary>
    /// Customer created from this date
    /// </summary>
    public DateTime? CreatedFrom { get; init; }

    /// <summary>
    /// Customer created to this date
    /// </summary>
    public DateTime? CreatedTo { get; init; }

    /// <summary>
    /// Page number (starts from 1)
    /// </summary>
    public int Page
    {
        get => _page;
        // Same floor as the list request: page 0 or below is treated as page 1.
        init => _page = Math.Max(1, value);
    }
    private readonly int _page = 1;

    /// <summary>
    /// Number of items per page (1-100)
    /// </summary>
    public int Limit
    {
        get => _limit;
        // Out-of-range limits are clamped into 1..100 instead of failing validation.
        init => _limit = Math.Clamp(value, 1, 100);
    }
    private readonly int _limit = 50;

    /// <summary>
    /// Validates the search request parameters
    /// </summary>
    /// <param name="errors">Validation error messages if invalid</param>
    /// <returns>True if the request is valid, false otherwise</returns>
    public bool IsValid(out IReadOnlyList<string> errors)
    {
        // All problems are gathered so the caller sees every error at once, not just the first.
        var validationErrors = new List<string>();

        // Validate status if provided
        if (Status?.Any() == true)
        {
            var validStatuses = new HashSet<string> { "active", "inactive", "pending", "banned" };
            // Matching ignores case, so "Active" passes, but the request keeps the caller's
            // casing.
            var invalidStatuses = Status.Where(s => !validStatuses.Contains(s.ToLowerInvariant())).ToList();

            if (invalidStatuses.Count > 0)
            {
                // Offending values are echoed as given, e.g. "Closed, X" for two bad entries.
                validationErrors.Add($"Invalid status values: {string.Join(", ", invalidStatuses)}. Valid values are: active, inactive, pending or banned");
            }
        }

        // Validate type if provided
        if (Type?.Any() == true)
        {
            var validTypes = new HashSet<string> { "individual", "corporate", "vip" };
            var invalidTypes = Type.Where(t => !validTypes.Contains(t.ToLowerInvariant())).ToList();

            if (invalidTypes.Count > 0)
            {
                validationErrors.Add($"Invalid type values: {string.Join(", ", invalidTypes)}. Valid values are: individual, corporate, vip");
            }
        }
        // The check runs only when both bounds are set, and equal dates are accepted, so a
        // single-day range is valid.
        if (CreatedFrom.HasValue && CreatedTo.HasValue && CreatedFrom.Value > CreatedTo.Value)
        {
            validationErrors.Add("CreatedFrom date must be before or equal to CreatedTo date");
        }

        // The out list is always assigned; it is empty exactly when the method returns true.
        errors = validationErrors;
        return validationErrors.Count == 0;
    }
}
