/*
 * Deletes one branch by ID through the branch service. The ID is checked as non-blank when the
 * builder is constructed.
 */
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
///     Fluent builder for deleting branches with validation
/// </summary>
public sealed class BranchDeleteBuilder : BuilderBase<BranchDeleteBuilder, bool>
{
    private readonly string _ivId;
    private readonly IResiliencePolicy _resiliencePolicy;
    private readonly IBranchService _service;

    internal BranchDeleteBuilder(
        string ivId,
        IBranchService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger,
        IResiliencePolicy resiliencePolicy)
        : base(errorHandler, logger)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(ivId);

        _ivId = ivId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _resiliencePolicy = resiliencePolicy ?? throw new ArgumentNullException(nameof(resiliencePolicy));
    }

    protected override async Task<bool> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Returns true once the delete call completes; a failing call propagates its exception
        // instead of returning false.
        await _service.DeleteAsync(_ivId, cancellationToken);
        return true;
    }
}
