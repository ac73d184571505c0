/*
 * Holds one customer id, fixed when the builder is created, and deletes that customer through the
 * service. ExecuteInternalAsync awaits DeleteAsync and returns true once it completes. A failure
 * can reach the caller only as an exception from the service, never as a false result.
 */
using System.ComponentModel.DataAnnotations;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Builder for deleting (disabling) a customer
/// </summary>
public sealed class CustomerDeleteBuilder : BuilderBase<CustomerDeleteBuilder, bool>
{
    private readonly string _customerId;
    private readonly ICustomerService _service;

    internal CustomerDeleteBuilder(string customerId, ICustomerService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(customerId);
        _customerId = customerId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    protected override async Task<bool> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        await _service.DeleteAsync(_customerId, cancellationToken);
        return true;
    }
}
