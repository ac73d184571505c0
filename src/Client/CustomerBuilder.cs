using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Entry point for customer operations via <see cref="CalrezoClient"/>.
/// Exposes builder factories for all customer-related operations.
/// </summary>
public sealed class CustomerBuilder
{
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger? _logger;
    private readonly ICustomerService _service;

    /// <summary>
    /// Initializes a new instance of <see cref="CustomerBuilder"/>.
    /// </summary>
    internal CustomerBuilder(ICustomerService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        _logger = logger;
    }

    /// <summary>
    /// Create new customers.
    /// </summary>
    public CustomerCreateBuilder Create() => new(_service, _errorHandler, _logger);

    /// <summary>
    /// Update an existing customer by identifier.
    /// </summary>
    public CustomerUpdateBuilder Update(string customerId) => new(customerId, _service, _errorHandler, _logger);

    /// <summary>
    /// List customers with optional filters.
    /// </summary>
    public CustomerQueryBuilder Query() => new(_service, _errorHandler, _logger);

    /// <summary>
    /// Search customers by criteria.
    /// </summary>
    public CustomerSearchBuilder Search() => new(_service, _errorHandler, _logger);

    /// <summary>
    /// Delete a customer by identifier.
    /// </summary>
    public CustomerDeleteBuilder Delete(string customerId) => new(customerId, _service, _errorHandler, _logger);

    /// <summary>
    /// Operate on addresses for a specific customer.
    /// </summary>
    public CustomerAddressBuilder ForCustomer(string customerId) => new(customerId, _service, _errorHandler, _logger);

    /// <summary>
    /// Access customer group operations such as creating groups and adding/removing customers.
    /// </summary>
    public CustomerGroupBuilder Groups() => new(_service, _errorHandler, _logger);

    /// <summary>
    /// Access un-buffered streaming operations for large customer lookups and bulk processing.
    /// </summary>
    public CustomerStreamBuilder Stream() => new(_service, _errorHandler, _logger);

    /// <summary>
    /// Access simplified customer lookup operations for database-independent integrations.
    /// </summary>
    public CustomerLookupBuilder Lookup() => new(_service, _errorHandler, _logger);
}
