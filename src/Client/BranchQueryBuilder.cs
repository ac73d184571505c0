/*
 * Builds a paged branch list query from chained filter calls and sends it as one list request
 * through the branch service. Paging and proximity setters validate their arguments when called,
 * while search, status and sort are stored as given. Unset filters go out as null, and paging
 * starts at page 1 with 20 items.
 */
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
///     Fluent builder for querying branches with advanced filtering and pagination
/// </summary>
public sealed class BranchQueryBuilder : BuilderBase<BranchQueryBuilder, BranchListResponse>
{
    private readonly IResiliencePolicy _resiliencePolicy;
    private readonly IBranchService _service;
    /// <summary>
    /// ActiveOnly can only set this to true; otherwise it stays null and is sent as null.
    /// </summary>
    private bool? _active;
    private double? _nearLat;
    private double? _nearLon;
    private string? _search;
    private BranchStatus? _status;
    private int _limit = 20;
    private int _page = 1;
    private double _radiusKm = 10;
    /// <summary>
    /// The sort string is passed through unchanged, leading minus included.
    /// </summary>
    private string _sort = "-created";

    internal BranchQueryBuilder(
        IBranchService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger,
        IResiliencePolicy resiliencePolicy)
        : base(errorHandler, logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _resiliencePolicy = resiliencePolicy ?? throw new ArgumentNullException(nameof(resiliencePolicy));
    }

    /// <summary>
    ///     Searches branches by name
    /// </summary>
    public BranchQueryBuilder SearchFor(string searchTerm)
    {
        // There is no check here, so null or blank search terms are stored and sent as given.
        _search = searchTerm;
        return this;
    }

    /// <summary>
    ///     Filters only active branches
    /// </summary>
    public BranchQueryBuilder ActiveOnly()
    {
        _active = true;
        return this;
    }

    /// <summary>
    ///     Filters by branch status
    /// </summary>
    public BranchQueryBuilder WithStatus(BranchStatus status)
    {
        _status = status;
        return this;
    }

    /// <summary>
    ///     Sets the sort order
    /// </summary>
    public BranchQueryBuilder OrderBy(string sort)
    {
        _sort = sort ?? throw new ArgumentNullException(nameof(sort));
        return this;
    }

    /// <summary>
    ///     Sets the page number for pagination
    /// </summary>
    public BranchQueryBuilder Page(int page)
    {
        // Pages are 1-based, so 0 or any negative number throws.
        if (page < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(page), "Page must be at least 1");
        }

        _page = page;
        return this;
    }

    /// <summary>
    ///     Sets the page size for pagination
    /// </summary>
    public BranchQueryBuilder Take(int limit)
    {
        // Bounds are inclusive: 1 and 100 are accepted, and 101 throws.
        if (limit < 1 || limit > 100)
        {
            throw new ArgumentOutOfRangeException(nameof(limit), "Limit must be between 1 and 100");
        }

        _limit = limit;
        return this;
    }

    /// <summary>
    ///     Filters branches by proximity to a location
    /// </summary>
    public BranchQueryBuilder NearLocation(double lat, double lon, double radiusKm = 10)
    {
        // Coordinates are range-checked with inclusive bounds, and the radius must be above zero.
        // All three are stored together only after every check passes.
        if (lat < -90 || lat > 90)
        {
            throw new ArgumentOutOfRangeException(nameof(lat));
        }

        if (lon < -180 || lon > 180)
        {
            throw new ArgumentOutOfRangeException(nameof(lon));
        }

        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(radiusKm);

        _nearLat = lat;
        _nearLon = lon;
        _radiusKm = radiusKm;
        return this;
    }

    protected override async Task<BranchListResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // The radius is always included, even when no near point was set; in that case it is the
        // default of 10.
        var request = new BranchListRequest
        {
            Page = _page,
            Limit = _limit,
            Sort = _sort,
            Search = _search,
            Active = _active,
            Status = _status,
            NearLat = _nearLat,
            NearLon = _nearLon,
            RadiusKm = _radiusKm
        };

        return await _service.ListAsync(request, cancellationToken)
            .ConfigureAwait(false);
    }
}
