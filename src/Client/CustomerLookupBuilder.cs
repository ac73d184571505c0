using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Entry point for lookup operations: customers.lookup.*
/// </summary>
public sealed class CustomerLookupBuilder
{
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger? _logger;
    private readonly ICustomerService _service;

    /// <summary>
    /// The logger is optional, while the service and error handler must be non-null.
    /// </summary>
    internal CustomerLookupBuilder(ICustomerService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        _logger = logger;
    }

    /// <summary>
    /// Start lookup by email operation fluent chain: client.customers().lookup().by_email("example@example.com")
    /// </summary>
    public LookupByEmailBuilder ByEmail(string email)
    {
        // The email is passed through as given, with no trimming or lowercasing here.
        return new LookupByEmailBuilder(email, _service, _errorHandler, _logger);
    }

    /// <summary>
    /// Start lookup by phone operation fluent chain: client.customers().lookup().by_phone("5555551212")
    /// </summary>
    public LookupByPhoneBuilder ByPhone(string phone)
    {
        // The phone is passed through raw, without the digit cleaning the create builder applies.
        return new LookupByPhoneBuilder(phone, _service, _errorHandler, _logger);
    }
}
