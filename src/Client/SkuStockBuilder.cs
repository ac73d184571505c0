using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Builder for updating SKU (Stock Keeping Unit) stock information.
/// </summary>
public sealed class SkuStockBuilder : BuilderBase<SkuStockBuilder, SkuResponse>
{
	private readonly string? _branchId;
	private readonly string _ivId;
	private readonly ISkuService _service;

	private bool? _available;
	/// <summary>
	/// Once this is set, later calls cannot raise quantity or availability again, so the
	/// out-of-stock state stays consistent.
	/// </summary>
	private bool _markingOutOfStock;
	private double? _qty;

internal SkuStockBuilder(
		string ivId,
		string? branchId,
		ISkuService service,
		ErrorHandler errorHandler,
		ICalrezoLogger? logger)
		: base(errorHandler, logger)
	{
		ArgumentException.ThrowIfNullOrWhiteSpace(ivId);
		_ivId = ivId;
		_branchId = branchId;
		_service = service ?? throw new ArgumentNullException(nameof(service));
	}

	/// <summary>
	/// Sets the stock quantity for this SKU.
	/// </summary>
	/// <param name="quantity">The new stock quantity (must be non-negative)</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuStockBuilder SetQuantity(double quantity)
	{
		ArgumentOutOfRangeException.ThrowIfNegative(quantity);
		// Any quantity, even 0, is refused after MarkAsOutOfStock.
		if (_markingOutOfStock)
		{
			throw new InvalidOperationException("Cannot set quantity after marking as out of stock");
		}

		_qty = quantity;
		return this;
	}

	/// <summary>
	/// Sets whether this SKU is available for sale.
	/// </summary>
	/// <param name="available">True to mark as available, false to mark as unavailable</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuStockBuilder SetAvailability(bool available)
	{
		// Setting availability to false is still allowed after marking out of stock, since it
		// agrees with that state.
		if (_markingOutOfStock && available)
		{
			throw new InvalidOperationException("Cannot set availability to true after marking as out of stock");
		}

		_available = available;
		return this;
	}

	/// <summary>
	/// Marks this SKU as out of stock by setting quantity to 0 and availability to false.
	/// </summary>
	/// <returns>This builder instance for method chaining</returns>
	public SkuStockBuilder MarkAsOutOfStock()
	{
		// A null or zero quantity passes; only a positive quantity that was set earlier blocks the
		// mark.
		if (_qty > 0)
		{
			throw new InvalidOperationException("Cannot mark as out of stock when quantity is set to a positive value");
		}

		_markingOutOfStock = true;
		_qty = 0;
		_available = false;
		return this;
	}

	protected override async Task<SkuResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
	{
		// At least one field has to be set, because an update with no fields would send an empty
		// change.
		if (!_qty.HasValue && !_available.HasValue)
		{
			throw new InvalidOperationException("No stock updates specified");
		}

		var request = new SkuStockUpdateRequest
		{
			IvId = _ivId,
			BranchIvId = _branchId,
			Qty = _qty,
			Available = _available
		};

		// The ID and branch are passed both in the request body and as separate arguments to the
		// service.
		return await _service.UpdateStockAsync(_ivId, request, _branchId, cancellationToken)
			.ConfigureAwait(false);
	}
}
