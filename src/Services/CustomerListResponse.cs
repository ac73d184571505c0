using ObleNia.Models;

namespace ObleNia.Services;

/// <summary>
/// Response from listing customers with pagination metadata
/// </summary>
public sealed class CustomerListResponse
{
    /// <summary>
    /// List of customers for the current page
    /// </summary>
    public required IReadOnlyList<Customer> Data { get; init; }

    /// <summary>
    /// Current page number
    /// </summary>
    public int Page { get; init; }

    /// <summary>
    /// Number of items per page
    /// </summary>
    public int Limit { get; init; }

    /// <summary>
    /// Number of items in the current page
    /// </summary>
    public int Count { get; init; }

    /// <summary>
    /// Total number of items across all pages
    /// </summary>
    public int TotalCount { get; init; }

    /// <summary>
    /// Whether there are more pages available
    /// </summary>
    public bool HasNext { get; init; }

    /// <summary>
    /// Whether there are previous pages available
    /// </summary>
    public bool HasPrevious => Page > 1;

    /// <summary>
    /// Total number of pages
    /// </summary>
    public int TotalPages => (int)Math.Ceiling((double)TotalCount / Limit);

    /// <summary>
    /// Pagination metadata including next/prev URLs
    /// </summary>
    public Dictionary<string, object>? Meta { get; init; }
}
