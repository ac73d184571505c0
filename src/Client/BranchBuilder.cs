using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Provides a fluent interface for constructing branch-related operations within the context of an <see cref="IBranchService"/>.
/// Allows creation, updates, proximity queries, and bulk operations with branches.
/// Enhanced with resilience capabilities for rate limit handling and automatic retry.
/// </summary>
public sealed class BranchBuilder
{
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger? _logger;
    private readonly IResiliencePolicy _resiliencePolicy;
    private readonly IBranchService _service;

    /// <summary>
    /// The default resilience policy is applied here, so every sub-builder receives a non-null
    /// policy.
    /// </summary>
    internal BranchBuilder(IBranchService service, ErrorHandler errorHandler, ICalrezoLogger? logger, IResiliencePolicy? resiliencePolicy = null)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        _logger = logger;
        _resiliencePolicy = resiliencePolicy ?? new DefaultResiliencePolicy();
    }

    /// <summary>
    /// Deletes a branch by its ID via a fluent interface.
    /// </summary>
    /// <param name="ivId">The unique branch identifier to delete.</param>
    /// <returns>A <see cref="BranchDeleteBuilder"/> for fluent deletion construction.</returns>
    public BranchDeleteBuilder Delete(string ivId)
    {
        // The ID is passed through unchecked; any validation happens in the delete builder.
        return new BranchDeleteBuilder(ivId, _service, _errorHandler, _logger, _resiliencePolicy);
    }

    /// <summary>
    /// Creates a new branch using a fluent interface.
    /// </summary>
    /// <returns>
    /// A <see cref="BranchCreateBuilder"/> for fluent branch creation construction.
    /// </returns>
    public BranchCreateBuilder Create()
    {
        return new BranchCreateBuilder(_service, _errorHandler, _logger, _resiliencePolicy);
    }

    /// <summary>
    /// Updates an existing branch by its ID via a fluent interface.
    /// </summary>
    /// <param name="ivId">The unique branch identifier to update.</param>
    /// <returns>
    /// A <see cref="BranchUpdateBuilder"/> for fluent branch update construction.
    /// </returns>
    public BranchUpdateBuilder Update(string ivId)
    {
        return new BranchUpdateBuilder(ivId, _service, _errorHandler, _logger, _resiliencePolicy);
    }

    /// <summary>
    /// Every factory returns a fresh builder that shares this instance's service, error handler,
    /// logger and policy, so builders do not share chained state.
    /// </summary>
    public BranchQueryBuilder Query()
    {
        return new BranchQueryBuilder(_service, _errorHandler, _logger, _resiliencePolicy);
    }

    /// <summary>
    /// Finds branches nearest to the specified geographic coordinates via a fluent interface.
    /// </summary>
    /// <param name="lat">The latitude of the location.</param>
    /// <param name="lon">The longitude of the location.</param>
    /// <returns>
    /// A <see cref="BranchProximityBuilder"/> for fluent proximity query constructing.
    /// </returns>
    public BranchProximityBuilder FindNearby(double lat, double lon)
    {
        // Coordinates are forwarded as given, with no range check on latitude or longitude.
        return new BranchProximityBuilder(lat, lon, _service, _errorHandler, _logger, _resiliencePolicy);
    }

    /// <summary>
    /// Initiates bulk operations on branches via a fluent interface.
    /// </summary>
    /// <returns>A <see cref="BranchBulkBuilder"/> for fluent bulk operation construction.</returns>
    public BranchBulkBuilder Bulk()
    {
        return new BranchBulkBuilder(_service, _errorHandler, _logger, _resiliencePolicy);
    }

    /// <summary>
    /// Streams all branches from the API with fluent interface.
    /// </summary>
    /// <returns>A <see cref="BranchStreamBuilder"/> for streaming all branches.</returns>
    public BranchStreamBuilder Stream()
    {
        return new BranchStreamBuilder(_service, _errorHandler, _logger, _resiliencePolicy);
    }
}
