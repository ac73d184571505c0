/*
 * Deletes one customer group by its id through the customer service, using the shared builder base
 * that receives the error handler and logger.
 */
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Fluent builder for deleting customer groups.
/// </summary>
/// <example>
/// <code>
/// await client.Customers.DeleteGroup("group-123").ExecuteAsync();
/// </code>
/// </example>
public sealed class GroupDeleteBuilder : BuilderBase<GroupDeleteBuilder, bool>
{
    private readonly string _groupId;
    private readonly ICustomerService _service;

    internal GroupDeleteBuilder(
        string groupId,
        ICustomerService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        // A null, empty or blank id throws at construction, before any service call.
        ArgumentException.ThrowIfNullOrWhiteSpace(groupId);

        _groupId = groupId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    protected override async Task<bool> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Never yields false: true follows a completed delete, and a failed delete surfaces only
        // as an exception.
        await _service.DeleteGroupAsync(_groupId, cancellationToken);
        return true;
    }
}
