using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Fluent builder for listing customer addresses.
/// </summary>
public sealed class AddressListBuilder : BuilderBase<AddressListBuilder, IReadOnlyList<CustomerAddress>>
{
    private readonly string _customerId;
    private readonly ICustomerService _service;

    internal AddressListBuilder(
        string customerId,
        ICustomerService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        _customerId = customerId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// Internal execution method that handles the actual address listing.
    /// </summary>
    protected override Task<IReadOnlyList<CustomerAddress>> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Returned without awaiting, so any exception comes from the returned task, not from this
        // method.
        return _service.GetAddressesAsync(_customerId, cancellationToken);
    }
}
