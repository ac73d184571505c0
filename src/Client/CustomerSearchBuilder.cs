using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Search builder for customer lookup operations with pagination and filtering
/// </summary>
public sealed class CustomerSearchBuilder : BuilderBase<CustomerSearchBuilder, CustomerListResponse>
{
    private readonly ICustomerService _service;
    /// <summary>
    /// The request record is replaced through with-expressions instead of being mutated, and every
    /// setter reassigns this field.
    /// </summary>
    private CustomerSearchRequest _request = new();

    internal CustomerSearchBuilder(ICustomerService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// Search query (email or phone substring, case-insensitive)
    /// Minimum 2 characters, maximum 255 characters.
    /// </summary>
    public CustomerSearchBuilder WithQuery(string query)
    {
        // Length limits are not checked here; they are enforced by IsValid at execution.
        _request = _request with { Query = query };
        return this;
    }

    /// <summary>
    /// Filter by first name
    /// </summary>
    public CustomerSearchBuilder WithFirstName(string firstName)
    {
        _request = _request with { FirstName = firstName };
        return this;
    }

    /// <summary>
    /// Filter by last name
    /// </summary>
    public CustomerSearchBuilder WithLastName(string lastName)
    {
        _request = _request with { LastName = lastName };
        return this;
    }

    /// <summary>
    /// Filter by exact email
    /// </summary>
    public CustomerSearchBuilder WithEmail(string email)
    {
        _request = _request with { Email = email };
        return this;
    }

    /// <summary>
    /// Filter by phone number
    /// </summary>
    public CustomerSearchBuilder WithPhone(string phone)
    {
        _request = _request with { Phone = phone };
        return this;
    }

    /// <summary>
    /// Filter by one or more customer statuses (OR semantics)
    /// </summary>
    public CustomerSearchBuilder WithStatuses(params string[] statuses)
    {
        // An empty array leaves any earlier status filter in place instead of clearing it.
        if (statuses.Length > 0)
            _request = _request with { Status = statuses };
        return this;
    }

    /// <summary>
    /// Filter by one or more customer types (OR semantics)
    /// </summary>
    public CustomerSearchBuilder WithTypes(params string[] types)
    {
        // An empty array leaves any earlier type filter in place instead of clearing it.
        if (types.Length > 0)
            _request = _request with { Type = types };
        return this;
    }

    /// <summary>
    /// Filter by creation date range.
    /// </summary>
    public CustomerSearchBuilder CreatedBetween(DateTime from, DateTime to)
    {
        // The from and to order is not checked here.
        _request = _request with { CreatedFrom = from, CreatedTo = to };
        return this;
    }

    /// <summary>
    /// Page number (1-indexed)
    /// </summary>
    public CustomerSearchBuilder Page(int page)
    {
        // Page and limit are stored without range checks; out-of-range values fail in IsValid at
        // execution.
        _request = _request with { Page = page };
        return this;
    }

    /// <summary>
    /// Number of results per page (1-100, default 25)
    /// </summary>
    public CustomerSearchBuilder Take(int limit)
    {
        _request = _request with { Limit = limit };
        return this;
    }

    protected override async Task<CustomerListResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Validate request before sending
        if (!_request.IsValid(out var errors))
        {
            // All validation errors are joined into one message and also passed as a list, so
            // callers can inspect each failure.
            throw new CustomerValidationException(
                $"Invalid search request: {string.Join(", ", errors)}",
                errors);
        }

        return await _service.SearchAsync(_request, cancellationToken)
            .ConfigureAwait(false);
    }
}
