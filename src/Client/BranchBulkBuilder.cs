/*
 * Captures the branch service, error handler, optional logger and resilience policy that
 * BranchBuilder.Bulk passes in, and rejects null for every one of them except the logger.
 */
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Provides a fluent interface for bulk branch operations.
/// </summary>
public sealed class BranchBulkBuilder
{
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger? _logger;
    private readonly IResiliencePolicy _resiliencePolicy;
    private readonly IBranchService _service;

    internal BranchBulkBuilder(IBranchService service, ErrorHandler errorHandler, ICalrezoLogger? logger, IResiliencePolicy resiliencePolicy)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        // The logger may stay null; unlike the other dependencies it is not checked.
        _logger = logger;
        // BranchBuilder substitutes a default policy before handing it over, so a null here throws
        // instead of being replaced.
        _resiliencePolicy = resiliencePolicy ?? throw new ArgumentNullException(nameof(resiliencePolicy));
    }
}
