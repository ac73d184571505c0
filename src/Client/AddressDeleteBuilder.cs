/*
 * Deletes one address of a customer through the customer service and returns true once the awaited
 * delete finishes. A failed delete surfaces as an exception rather than as false.
 */
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Fluent builder for deleting a customer address.
/// </summary>
public sealed class AddressDeleteBuilder : BuilderBase<AddressDeleteBuilder, bool>
{
    private readonly string _addressId;
    private readonly string _customerId;
    private readonly ICustomerService _service;

    internal AddressDeleteBuilder(
        string customerId,
        string addressId,
        ICustomerService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        // A blank addressId fails here at construction, before any request is made, but customerId
        // is not checked.
        ArgumentException.ThrowIfNullOrWhiteSpace(addressId);
        _customerId = customerId;
        _addressId = addressId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// Internal execution method that handles the actual address deletion.
    /// </summary>
    protected override async Task<bool> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // No ConfigureAwait(false) here, unlike the create path, so the continuation resumes on
        // any captured context.
        await _service.DeleteAddressAsync(_customerId, _addressId, cancellationToken);
        return true;
    }
}
