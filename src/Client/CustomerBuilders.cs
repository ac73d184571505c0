/*
 * Fluent request builders for customer group listing, group updates and customer lookups by email
 * or phone. Each builder checks its constructor arguments up front. Optional settings are
 * collected through chainable methods that return the same instance. The service call waits until
 * the builder's ExecuteInternalAsync override, which forwards the collected values to
 * ICustomerService. The shared ErrorHandler and the optional logger are handed to the BuilderBase
 * constructor.
 */
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

public sealed class GroupListBuilder : BuilderBase<GroupListBuilder, CustomerGroupListResponse>
{
    private readonly ICustomerService _service;
    /// <summary>
    /// These defaults give page 1 with 50 items when Page or Take is never called.
    /// </summary>
    private int _limit = 50;
    private int _page = 1;

    internal GroupListBuilder(ICustomerService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    public GroupListBuilder Page(int page)
    {
        if (page < 1)
            throw new ArgumentOutOfRangeException(nameof(page), "Page must be at least 1");

        _page = page;
        return this;
    }

    public GroupListBuilder Take(int limit)
    {
        // Only 1 through 100 inclusive are accepted, so 0 or 101 throws. The throw comes before
        // the assignment, so a failed call leaves the previous limit in place.
        if (limit < 1 || limit > 100)
            throw new ArgumentOutOfRangeException(nameof(limit), "Limit must be between 1 and 100");

        _limit = limit;
        return this;
    }

    protected override Task<CustomerGroupListResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        return _service.GetGroupsAsync(_page, _limit, cancellationToken);
    }
}

public sealed class GroupUpdateBuilder : BuilderBase<GroupUpdateBuilder, CustomerGroup>
{
    private readonly string _groupId;
    private readonly ICustomerService _service;
    private string? _description;
    private string? _name;

    internal GroupUpdateBuilder(string groupId, ICustomerService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(groupId);
        _groupId = groupId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    public GroupUpdateBuilder WithName(string name)
    {
        // A whitespace-only name trims to empty and is only rejected when the update executes, not
        // here.
        _name = name.Trim();
        return this;
    }

    public GroupUpdateBuilder WithDescription(string description)
    {
        _description = description.Trim();
        return this;
    }

    protected override async Task<CustomerGroup> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // The name is checked at execution rather than in WithName. A builder without a name can
        // still be created and chained, but it fails on execute.
        if (string.IsNullOrWhiteSpace(_name))
            throw new InvalidOperationException("Name is required for update. Call WithName() before executing.");

        // A missing description is sent as an empty string rather than null. For example,
        // WithName("VIP") alone sends Description "".
        var request = new CustomerGroupRequest
        {
            Name = _name,
            Description = _description ?? ""
        };

        return await _service.UpdateGroupAsync(_groupId, request, cancellationToken).ConfigureAwait(false);
    }
}

public sealed class LookupByEmailBuilder : BuilderBase<LookupByEmailBuilder, Customer>
{
    private readonly string _email;
    private readonly ICustomerService _service;

    internal LookupByEmailBuilder(string email, ICustomerService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(email);
        _email = email;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// The service's nullable result is returned unchanged, and this builder adds no handling of
    /// its own for a customer that is not found.
    /// </summary>
    protected override Task<Customer?> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        return _service.LookupByEmailAsync(_email, cancellationToken);
    }
}

public sealed class LookupByPhoneBuilder : BuilderBase<LookupByPhoneBuilder, Customer>
{
    private readonly string _phone;
    private readonly ICustomerService _service;

    internal LookupByPhoneBuilder(string phone, ICustomerService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(phone);
        _phone = phone;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// The phone string is passed exactly as given, with no trimming or format check beyond the
    /// constructor's null-or-whitespace rejection.
    /// </summary>
    protected override Task<Customer?> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        return _service.LookupByPhoneAsync(_phone, cancellationToken);
    }
}
