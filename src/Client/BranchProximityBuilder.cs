/*
 * Searches for branches around a fixed point given at construction, with an optional radius. The
 * values go straight to the service's nearby search.
 */
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
///     Fluent builder for finding nearby branches with proximity search options
/// </summary>
public sealed class BranchProximityBuilder : BuilderBase<BranchProximityBuilder, List<BranchResponse>>
{
    private readonly double _lat;
    private readonly double _lon;
    private readonly IResiliencePolicy _resiliencePolicy;
    private readonly IBranchService _service;
    /// <summary>
    /// The 10 km default applies when WithinRadius is not called. WithinRadius rejects zero and
    /// negative values.
    /// </summary>
    private double _radiusKm = 10;

    internal BranchProximityBuilder(
        double lat,
        double lon,
        IBranchService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger,
        IResiliencePolicy resiliencePolicy)
        : base(errorHandler, logger)
    {
        // Coordinates are stored without range checks, unlike the query builder's NearLocation.
        _lat = lat;
        _lon = lon;
        _service = service;
        _resiliencePolicy = resiliencePolicy;
    }

    public BranchProximityBuilder WithinRadius(double radiusKm)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(radiusKm);
        _radiusKm = radiusKm;
        return this;
    }

    protected override Task<List<BranchResponse>> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        return _service.FindNearbyAsync(_lat, _lon, _radiusKm, cancellationToken);
    }
}
