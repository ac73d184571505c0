using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Entry point for customer address operations via <see cref="CalrezoClient"/>.
/// </summary>
public sealed class CustomerAddressBuilder
{
    private readonly string _customerId;
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger? _logger;
    private readonly ICustomerService _service;

    internal CustomerAddressBuilder(
        string customerId,
        ICustomerService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
    {
        // Checked once here so the list, create, update and delete builders can take the customer
        // id as given.
        ArgumentException.ThrowIfNullOrWhiteSpace(customerId);
        _customerId = customerId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        _logger = logger;
    }

    /// <summary>
    /// List addresses for the customer.
    /// </summary>
    public AddressListBuilder ListAddresses() => new(_customerId, _service, _errorHandler, _logger);

    /// <summary>
    /// Create a new address for the customer.
    /// </summary>
    public AddressCreateBuilder CreateAddress() => new(_customerId, _service, _errorHandler, _logger);

    /// <summary>
    /// Update an address for the customer by address ID.
    /// </summary>
    public AddressUpdateBuilder UpdateAddress(string addressId) =>
        new(_customerId, addressId, _service, _errorHandler, _logger);

    /// <summary>
    /// Delete an address for the customer by address ID.
    /// </summary>
    public AddressDeleteBuilder DeleteAddress(string addressId) =>
        new(_customerId, addressId, _service, _errorHandler, _logger);
}
