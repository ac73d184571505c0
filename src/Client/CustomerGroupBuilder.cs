using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Entry point for group operations: customers.group.*
/// </summary>
public sealed class CustomerGroupBuilder
{
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger? _logger;
    private readonly ICustomerService _service;

    /// <summary>
    /// Holds shared dependencies so each call starts a new builder with the same service, handler
    /// and logger; the logger may be null.
    /// </summary>
    internal CustomerGroupBuilder(ICustomerService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        _logger = logger;
    }

    /// <summary>
    /// Start list groups operation fluent chain: client.customers().group().list()
    /// </summary>
    public GroupListBuilder List()
    {
        // Each call returns a fresh builder, so chains started from one group entry point share no
        // state.
        return new GroupListBuilder(_service, _errorHandler, _logger);
    }

    /// <summary>
    /// Start create group operation fluent chain: client.customers().group().create()
    /// </summary>
    public GroupCreateBuilder Create()
    {
        return new GroupCreateBuilder(_service, _errorHandler, _logger);
    }

    /// <summary>
    /// Start update group operation fluent chain: client.customers().group().update("id")
    /// </summary>
    public GroupUpdateBuilder Update(string groupId)
    {
        // The group id is passed through as given; this class does no checking on it.
        return new GroupUpdateBuilder(groupId, _service, _errorHandler, _logger);
    }

    /// <summary>
    /// Start delete group operation fluent chain: client.customers().group().delete("id")
    /// </summary>
    public GroupDeleteBuilder Delete(string groupId)
    {
        return new GroupDeleteBuilder(groupId, _service, _errorHandler, _logger);
    }
}
