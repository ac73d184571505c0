using System.Net;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Builder for creating a new SKU (Stock Keeping Unit) with marketplace integration.
/// </summary>
public sealed class SkuCreateBuilder : BuilderBase<SkuCreateBuilder, SkuResponse>
{
	private readonly ISkuService _service;

	/// <summary>
	/// Required fields start empty rather than null so that ValidateRequest can reject an unset
	/// value with the same whitespace check it uses for a set one.
	/// </summary>
	private string _branchIvId = "";
	/// <summary>
	/// Optional fields stay null until a setter runs; the serializer skips null properties, so an
	/// unset field is left out of the request body.
	/// </summary>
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
	private string _ivId = "";
	private string _productIvId = "";
	private string? _uId;
	private string? _zidId;

/// <summary>
/// Created only inside the library; the error handler and logger go to BuilderBase, which runs
/// ExecuteInternalAsync.
/// </summary>
internal SkuCreateBuilder(ISkuService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
		: base(errorHandler, logger)
	{
		_service = service ?? throw new ArgumentNullException(nameof(service));
	}

	/// <summary>
	/// Specifies the product for this SKU.
	/// </summary>
	/// <param name="productIvId">The product ID</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder ForProduct(string productIvId)
	{
		// A blank product ID is rejected here, when it is set, rather than later at execution.
		ArgumentException.ThrowIfNullOrWhiteSpace(productIvId);
		_productIvId = productIvId;
		return this;
	}

	/// <summary>
	/// Specifies the branch for this SKU.
	/// </summary>
	/// <param name="branchIvId">The branch ID</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder InBranch(string branchIvId)
	{
		ArgumentException.ThrowIfNullOrWhiteSpace(branchIvId);
		_branchIvId = branchIvId;
		return this;
	}

	/// <summary>
	/// Sets the SKU identifier.
	/// </summary>
	/// <param name="ivId">The SKU ID</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder WithIvId(string ivId)
	{
		ArgumentException.ThrowIfNullOrWhiteSpace(ivId);
		_ivId = ivId;
		return this;
	}

	/// <summary>
	/// Sets the price for this SKU.
	/// </summary>
	/// <param name="price">The price amount</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder WithPrice(double price)
	{
		ArgumentOutOfRangeException.ThrowIfNegative(price);
		_price = price;
		return this;
	}

	/// <summary>
	/// Sets the stock quantity for this SKU.
	/// </summary>
	/// <param name="quantity">The stock quantity</param>
	/// <param name="maxQuantity">Optional maximum quantity limit</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder WithStock(double quantity, double? maxQuantity = null)
	{
		ArgumentOutOfRangeException.ThrowIfNegative(quantity);
		// A null maxQuantity compares as false, so leaving out the limit never throws; equal
		// values are allowed.
		if (maxQuantity < quantity)
		{
			// The check covers only the pair given in this call, so calling WithStock again
			// replaces both values together.
			throw new ArgumentException("Max quantity cannot be less than current quantity");
		}

		_qty = quantity;
		_maxQty = maxQuantity;
		return this;
	}

	/// <summary>
	/// Sets the reorder threshold for this SKU.
	/// </summary>
	/// <param name="threshold">The reorder threshold</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder WithReorderThreshold(double threshold)
	{
		ArgumentOutOfRangeException.ThrowIfNegative(threshold);
		_reorderThreshold = threshold;
		return this;
	}

	/// <summary>
	/// Marks the SKU as available for sale.
	/// </summary>
	/// <param name="available">Whether the SKU is available</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder AsAvailable(bool available = true)
	{
		_available = available;
		return this;
	}

	/// <summary>
	/// Sets the barcode for this SKU.
	/// </summary>
	/// <param name="barcode">The barcode</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder WithBarcode(string barcode)
	{
		// Marketplace and catalogue strings are not validated; null or empty values are stored as
		// given.
		_barcode = barcode;
		return this;
	}

	/// <summary>
	/// Sets the Amazon SKU identifier.
	/// </summary>
	/// <param name="amazonSku">The Amazon SKU</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder WithAmazonSku(string amazonSku)
	{
		_amazonSku = amazonSku;
		return this;
	}

	/// <summary>
	/// Sets the GTIN (Global Trade Item Number).
	/// </summary>
	/// <param name="gtin">The GTIN</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder WithGtin(string gtin)
	{
		_gtin = gtin;
		return this;
	}

	/// <summary>
	/// Sets the category for this SKU.
	/// </summary>
	/// <param name="categoryId">The category ID</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder InCategory(string categoryId)
	{
		_categoryId = categoryId;
		return this;
	}

	/// <summary>
	/// Sets the buffer quantity for this SKU.
	/// </summary>
	/// <param name="buffer">The buffer quantity</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder WithBuffer(double buffer)
	{
		ArgumentOutOfRangeException.ThrowIfNegative(buffer);
		_buffer = buffer;
		return this;
	}

	/// <summary>
	/// Configures marketplace-specific identifiers for this SKU.
	/// </summary>
	/// <param name="configure">Action to configure marketplace identifiers</param>
	/// <returns>This builder instance for method chaining</returns>
	public SkuCreateBuilder WithMarketplaceIds(Action<MarketplaceIdsBuilder> configure)
    {
		// The nested builder writes straight into this builder's fields, so a later direct setter
		// such as WithAmazonSku overwrites what configure set, and the reverse is also true.
		var builder = new MarketplaceIdsBuilder(this);
		// A null configure delegate throws NullReferenceException here.
		configure(builder);
		return this;
	}

	protected override async Task<SkuResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
	{
		// Validation runs before the request is built so that a missing ID fails locally without a
		// network call.
		ValidateRequest();

		var request = new SkuRequest
		{
			IvId = _ivId,
			BranchIvId = _branchIvId,
			ProductIvId = _productIvId,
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

		try
		{
			return await _service.CreateAsync(request, cancellationToken)
				.ConfigureAwait(false);
		}
		catch (CalrezoApiException ex) when (ex.StatusCode == HttpStatusCode.Conflict)
		{
			// The original exception is kept as the inner exception so that the status and
			// response details stay available.
			throw new InvalidOperationException($"SKU with ID '{_ivId}' already exists for branch '{_branchIvId}'", ex);
		}
	}

	/// <summary>
	/// The three required IDs can also be left unset by never calling their setters, so they are
	/// checked again at execution.
	/// </summary>
	private void ValidateRequest()
	{
		if (string.IsNullOrWhiteSpace(_branchIvId))
		{
			throw new InvalidOperationException("Branch ID is required");
		}

		if (string.IsNullOrWhiteSpace(_ivId))
		{
			throw new InvalidOperationException("SKU ID is required");
		}

		if (string.IsNullOrWhiteSpace(_productIvId))
		{
			throw new InvalidOperationException("Product ID is required");
		}
	}

	/// <summary>
	/// Builder for marketplace-specific SKU identifiers.
	/// </summary>
	public sealed class MarketplaceIdsBuilder
	{
        private readonly SkuCreateBuilder _parent;

        internal MarketplaceIdsBuilder(SkuCreateBuilder parent)
        {
			_parent = parent ?? throw new ArgumentNullException(nameof(parent));
		}

        /// <summary>
        /// Sets Amazon marketplace identifiers.
        /// </summary>
        /// <param name="sku">The Amazon SKU</param>
        /// <param name="asin">The Amazon ASIN</param>
        /// <returns>This builder instance for method chaining</returns>
        public MarketplaceIdsBuilder Amazon(string sku, string asin)
		{
			// Both Amazon identifiers are set together, so a null asin clears any ASIN set
			// earlier.
			_parent._amazonSku = sku;
			_parent._amazonAsin = asin;
			return this;
		}

		/// <summary>
		/// Sets Noon marketplace identifiers.
		/// </summary>
		/// <param name="nsku">The Noon NSKU</param>
		/// <param name="zsku">The Noon ZSKU (optional)</param>
		/// <returns>This builder instance for method chaining</returns>
		public MarketplaceIdsBuilder Noon(string nsku, string? zsku = null)
		{
			_parent._noonNsku = nsku;
			// Leaving out zsku resets it to null, which clears an earlier ZSKU.
			_parent._noonZsku = zsku;
			return this;
        }

        /// <summary>
        /// Sets the Salla marketplace identifier.
        /// </summary>
        /// <param name="id">The Salla ID</param>
        /// <returns>This builder instance for method chaining</returns>
        public MarketplaceIdsBuilder Salla(string id)
		{
			_parent._sallaId = id;
			return this;
		}

		/// <summary>
		/// Sets the Zid marketplace identifier.
		/// </summary>
		/// <param name="id">The Zid ID</param>
		/// <returns>This builder instance for method chaining</returns>
		public MarketplaceIdsBuilder Zid(string id)
		{
			_parent._zidId = id;
			return this;
		}

		/// <summary>
		/// Sets a unique identifier for custom marketplace integration.
		/// </summary>
		/// <param name="uId">The unique ID</param>
		/// <returns>This builder instance for method chaining</returns>
		public MarketplaceIdsBuilder UniqueId(string uId)
        {
			_parent._uId = uId;
			return this;
		}
    }
}
