using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Builder for updating SKU (Stock Keeping Unit) information with marketplace integration.
/// </summary>
public sealed class SkuUpdateBuilder : BuilderBase<SkuUpdateBuilder, SkuResponse>
{
	private readonly string? _branchId;
	private readonly string _ivId;
	private readonly ISkuService _service;

	private string? _amazonAsin;
	private string? _amazonSku;
	private bool? _available;
	private string? _barcode;
	private double? _buffer;
	private string? _categoryId;
	private string? _gtin;
	private double? _maxQty;
	private string? _noonNsku;
	private string? _noonZsku;
	private double? _price;
	private double? _qty;
	private double? _reorderThreshold;
	private string? _sallaId;
	private string? _uId;
	private string? _zidId;

/// <summary>
/// The SKU ID is fixed when the builder is created; only the fields set through its methods are
/// changed.
/// </summary>
internal SkuUpdateBuilder(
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
	/// Sets the price for this SKU.
	/// </summary>
	/// <param name="price">The price amount (must be non-negative)</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithPrice(double price)
	{
		ArgumentOutOfRangeException.ThrowIfNegative(price);
		_price = price;
		return this;
	}

	/// <summary>
	/// Sets the stock quantity for this SKU.
	/// </summary>
	/// <param name="quantity">The stock quantity (must be non-negative)</param>
	/// <param name="maxQuantity">Optional maximum quantity limit</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithStock(double quantity, double? maxQuantity = null)
	{
		// Unlike the create builder, this does not check maxQuantity against quantity.
		ArgumentOutOfRangeException.ThrowIfNegative(quantity);
		// A null maxQuantity stores null, so the max limit is not serialized and is left out of
		// the update.
		_qty = quantity;
		_maxQty = maxQuantity;
		return this;
	}

	/// <summary>
	/// Sets whether this SKU is available for sale.
	/// </summary>
	/// <param name="available">True to mark as available, false to mark as unavailable</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder SetAvailability(bool available)
	{
		// Every setter here writes its own field, so repeated calls keep the last value.
		_available = available;
		return this;
	}

	/// <summary>
	/// Sets the barcode for this SKU.
	/// </summary>
	/// <param name="barcode">The barcode string</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithBarcode(string barcode)
	{
		_barcode = barcode;
		return this;
	}

	/// <summary>
	/// Sets the Amazon ASIN identifier.
	/// </summary>
	/// <param name="asin">The Amazon ASIN</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithAmazonAsin(string asin)
	{
		_amazonAsin = asin;
		return this;
	}

	/// <summary>
	/// Sets the Amazon SKU identifier.
	/// </summary>
	/// <param name="sku">The Amazon SKU</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithAmazonSku(string sku)
	{
		_amazonSku = sku;
		return this;
	}

	/// <summary>
	/// Sets the buffer quantity for this SKU.
	/// </summary>
	/// <param name="buffer">The buffer quantity (must be non-negative)</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithBuffer(double buffer)
	{
		ArgumentOutOfRangeException.ThrowIfNegative(buffer);
		_buffer = buffer;
		return this;
	}

	/// <summary>
	/// Sets the category for this SKU.
	/// </summary>
	/// <param name="categoryId">The category ID</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithCategoryId(string categoryId)
	{
		// Passing null is the same as never calling the setter, because null fields are not
		// serialized and so cannot clear a value on the server.
		_categoryId = categoryId;
		return this;
	}

	/// <summary>
	/// Sets the GTIN (Global Trade Item Number).
	/// </summary>
	/// <param name="gtin">The GTIN</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithGtin(string gtin)
	{
		_gtin = gtin;
		return this;
	}

	/// <summary>
	/// Sets the Noon NSKU identifier.
	/// </summary>
	/// <param name="nsku">The Noon NSKU</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithNoonNsku(string nsku)
	{
		_noonNsku = nsku;
		return this;
	}

	/// <summary>
	/// Sets the Noon ZSKU identifier.
	/// </summary>
	/// <param name="zsku">The Noon ZSKU</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithNoonZsku(string zsku)
	{
		_noonZsku = zsku;
		return this;
	}

	/// <summary>
	/// Sets the reorder threshold for this SKU.
	/// </summary>
	/// <param name="threshold">The reorder threshold (must be non-negative)</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithReorderThreshold(double threshold)
	{
		ArgumentOutOfRangeException.ThrowIfNegative(threshold);
		_reorderThreshold = threshold;
		return this;
	}

	/// <summary>
	/// Sets the Salla marketplace identifier.
	/// </summary>
	/// <param name="sallaId">The Salla ID</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithSallaId(string sallaId)
	{
		_sallaId = sallaId;
		return this;
	}

	/// <summary>
	/// Sets a unique identifier for custom marketplace integration.
	/// </summary>
	/// <param name="uId">The unique ID</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithUId(string uId)
	{
		_uId = uId;
		return this;
	}

	/// <summary>
	/// Sets the Zid marketplace identifier.
	/// </summary>
	/// <param name="zidId">The Zid ID</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuUpdateBuilder WithZidId(string zidId)
	{
		_zidId = zidId;
		return this;
	}

	protected override async Task<SkuResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
	{
		// SkuRequest is shared with create, so branch and product need non-null values here.
		var request = new SkuRequest
		{
			IvId = _ivId,
			BranchIvId = _branchId ?? "",
			ProductIvId = "", // Not needed for updates
			CategoryId = _categoryId,
			Barcode = _barcode,
			Gtin = _gtin,
			Price = _price,
			Qty = _qty,
			MaxQty = _maxQty,
			Buffer = _buffer,
			ReorderThreshold = _reorderThreshold,
			Available = _available,
			AmazonSku = _amazonSku,
			AmazonAsin = _amazonAsin,
			NoonNsku = _noonNsku,
			NoonZsku = _noonZsku,
			SallaId = _sallaId,
			ZidId = _zidId,
			UId = _uId
		};

		// Only fields that were set are non-null, so the body holds just the requested changes.
		return await _service.UpdateAsync(_ivId, request, _branchId, cancellationToken)
			.ConfigureAwait(false);
	}
}
