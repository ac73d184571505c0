using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Fluent query builder for customer management operations
/// </summary>
public sealed class CustomerQueryBuilder : BuilderBase<CustomerQueryBuilder, CustomerListResponse>
{
    /// <summary>
    /// Filters are null until set, and null filters are sent as null in the list request.
    /// </summary>
    private readonly ICustomerService _service;
    private string? _email;
    private string? _phone;
    private string? _search;
    private string? _status;
    private string? _type;

    // Filter/pagination options
    private int _limit = 50;
    private int _page = 1;
    /// <summary>
    /// Defaults to "-created"; a leading minus here reads as descending order.
    /// </summary>
    private string? _sort = "-created";

    internal CustomerQueryBuilder(ICustomerService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// Filter customers by search term (name, email, phone)
    /// </summary>
    public CustomerQueryBuilder SearchFor(string searchTerm)
    {
        // Filter setters accept any value, including null, and do no checking; the service
        // receives them as given.
        _search = searchTerm;
        return this;
    }

    /// <summary>
    /// Filter by exact email match
    /// </summary>
    public CustomerQueryBuilder WithEmail(string email)
    {
        _email = email;
        return this;
    }

    /// <summary>
    /// Filter by phone number
    /// </summary>
    public CustomerQueryBuilder WithPhone(string phone)
    {
        _phone = phone;
        return this;
    }

    /// <summary>
    /// Filter by customer status
    /// </summary>
    public CustomerQueryBuilder WithStatus(string status)
    {
        _status = status;
        return this;
    }

    /// <summary>
    /// Filter by customer type
    /// </summary>
    public CustomerQueryBuilder OfType(string type)
    {
        _type = type;
        return this;
    }

    /// <summary>
    /// Filter only active customers
    /// </summary>
    public CustomerQueryBuilder ActiveOnly() => WithStatus("active");

    /// <summary>
    /// Filter only VIP customers
    /// </summary>
    public CustomerQueryBuilder VipOnly() => OfType("vip");

    /// <summary>
    /// Filter only corporate customers
    /// </summary>
    public CustomerQueryBuilder CorporateOnly() => OfType("corporate");

    /// <summary>
    /// Order results by specified property (e.g., "created", "-updated")
    /// </summary>
    public CustomerQueryBuilder OrderBy(string orderBy)
    {
        // Null is rejected so the default sort can be replaced but not cleared.
        _sort = orderBy ?? throw new ArgumentNullException(nameof(orderBy));
        return this;
    }

    /// <summary>
    /// Set page number for pagination
    /// </summary>
    public CustomerQueryBuilder Page(int page)
    {
        // Pages are 1-based; zero or negative pages are rejected here instead of by the service.
        if (page < 1)
            throw new ArgumentOutOfRangeException(nameof(page), "Page must be at least 1");
        _page = page;
        return this;
    }

    /// <summary>
    /// Take specified number of results
    /// </summary>
    public CustomerQueryBuilder Take(int limit)
    {
        // Limits are capped at 100 per page and default to 50 when unset.
        if (limit < 1 || limit > 100)
            throw new ArgumentOutOfRangeException(nameof(limit), "Limit must be between 1 and 100");
        _limit = limit;
        return this;
    }

    protected override async Task<CustomerListResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        var request = new CustomerListRequest
        {
            Page = _page,
            Limit = _limit,
            Search = _search,
            Status = _status,
            Type = _type,
            Email = _email,
            Phone = _phone,
            Sort = _sort
        };

        return await _service.ListAsync(request, cancellationToken).ConfigureAwait(false);
    }
}
