using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Fluent builder for creating customer groups.
/// </summary>
/// <example>
/// <code>
/// var group = await client.Customers.CreateGroup()
///     .WithName("VIP Customers")
///     .WithDescription("Premium tier customers")
///     .ExecuteAsync();
/// </code>
/// </example>
public sealed class GroupCreateBuilder : BuilderBase<GroupCreateBuilder, CustomerGroup>
{
    private readonly ICustomerService _service;
    /// <summary>
    /// Empty defaults let a group be created without a description; the name is checked at
    /// execution.
    /// </summary>
    private string _description = "";
    private string _name = "";

    internal GroupCreateBuilder(
        ICustomerService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// Sets the group name.
    /// </summary>
    public GroupCreateBuilder WithName(string name)
    {
        // Rejects null or whitespace names early; ExecuteInternalAsync repeats the check for the
        // case where WithName was never called.
        ArgumentException.ThrowIfNullOrWhiteSpace(name);
        _name = name.Trim();
        return this;
    }

    /// <summary>
    /// Sets the group description.
    /// </summary>
    public GroupCreateBuilder WithDescription(string description)
    {
        // Throws on null rather than storing it, since Trim is called directly.
        _description = description.Trim();
        return this;
    }

    protected override async Task<CustomerGroup> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Guards against executing without WithName, since _name starts empty.
        if (string.IsNullOrWhiteSpace(_name))
            throw new InvalidOperationException("Name is required. Call WithName() before executing.");

        var request = new CustomerGroupRequest
        {
            Name = _name,
            Description = _description
        };

        return await _service.CreateGroupAsync(request, cancellationToken).ConfigureAwait(false);
    }
}
