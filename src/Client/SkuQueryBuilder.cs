using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Builder for querying SKU (Stock Keeping Unit) information with fluent filtering.
/// </summary>
public sealed class SkuQueryBuilder : BuilderBase<SkuQueryBuilder, SkuListResponse>
{
	private readonly ISkuService _service;

	private bool? _available;
	private string? _branchId;
	private bool? _lowStock;
	private string? _productId;

	/// <summary>
	/// These defaults apply when Page or Take is never called, so an unconfigured query asks for
	/// the first 50 results.
	/// </summary>
	private int _limit = 50;
	private int _page = 1;

internal SkuQueryBuilder(ISkuService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
		: base(errorHandler, logger)
	{
		_service = service ?? throw new ArgumentNullException(nameof(service));
	}

	/// <summary>
	/// Filters SKUs by branch.
	/// </summary>
	/// <param name="branchId">The branch ID</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuQueryBuilder InBranch(string branchId)
	{
		ArgumentException.ThrowIfNullOrWhiteSpace(branchId);
		_branchId = branchId;
		return this;
	}

	/// <summary>
	/// Filters SKUs by product.
	/// </summary>
	/// <param name="productId">The product ID</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuQueryBuilder ForProduct(string productId)
	{
		ArgumentException.ThrowIfNullOrWhiteSpace(productId);
		_productId = productId;
		return this;
	}

	/// <summary>
	/// Filters only SKUs that are available for sale.
	/// </summary>
	/// <returns>This builder instance for method chaining</returns>
	public SkuQueryBuilder AvailableOnly()
	{
		// There is no call that sets this back to false or null; once it is set, the filter cannot
		// be removed from this builder.
		_available = true;
		return this;
	}

	/// <summary>
	/// Filters only SKUs with low stock.
	/// </summary>
	/// <returns>This builder instance for method chaining</returns>
	public SkuQueryBuilder LowStockOnly()
	{
		_lowStock = true;
		return this;
	}

	/// <summary>
	/// Sets the page number for pagination (starts at 1).
	/// </summary>
	/// <param name="page">Page number (must be at least 1)</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuQueryBuilder Page(int page)
	{
		if (page < 1)
		{
			throw new ArgumentOutOfRangeException(nameof(page), "Page must be at least 1");
		}

		_page = page;
		return this;
	}

	/// <summary>
	/// Sets the maximum number of results to return (1-100).
	/// </summary>
	/// <param name="limit">Maximum results per page</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuQueryBuilder Take(int limit)
	{
		// Both ends are inclusive: 1 and 100 are accepted, while 0 and 101 throw.
		if (limit < 1 || limit > 100)
		{
			throw new ArgumentOutOfRangeException(nameof(limit), "Limit must be between 1 and 100");
		}

		_limit = limit;
		return this;
	}

	protected override async Task<SkuListResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
	{
		var request = new SkuListRequest
		{
			Page = _page,
			Limit = _limit,
			BranchId = _branchId,
			ProductId = _productId,
			Available = _available,
			LowStock = _lowStock
		};

		// Filters that were never set stay null and are left out of the serialized request.
		return await _service.ListAsync(request, cancellationToken)
			.ConfigureAwait(false);
	}
}
