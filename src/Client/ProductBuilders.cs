/*
 * Fluent builders for creating, updating, querying, deleting and streaming products through
 * IProductService. ProductBuilder holds the service, ErrorHandler and optional logger and passes
 * them to a fresh builder on each call, so the builders share no state with each other.
 * ProductCreateBuilder gathers settings through its chain methods and through internal fields that
 * ProductAttributesBuilder writes into via its parent reference. At execution it applies defaults
 * and copies everything into one ProductRequest. ProductQueryBuilder turns paging and filter
 * settings into a ProductListRequest.
 */
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Entry point for product operations.
/// Provides methods to create, update, query, delete, and stream products.
/// </summary>
public sealed class ProductBuilder
{
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger? _logger;
    private readonly IProductService _service;

    /// <summary>
    /// The logger may be null, but the service and error handler are required because every builder
    /// created below receives them.
    /// </summary>
    internal ProductBuilder(IProductService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        _logger = logger;
    }

    /// <summary>
    /// Creates a new product.
    /// </summary>
    public ProductCreateBuilder Create() => new(_service, _errorHandler, _logger);

    /// <summary>
    /// Updates an existing product (partial update).
    /// </summary>
    public ProductUpdateBuilder Update(string ivId) => new(ivId, _service, _errorHandler, _logger);

    /// <summary>
    /// Queries/lists products with filters.
    /// </summary>
    public ProductQueryBuilder Query() => new(_service, _errorHandler, _logger);

    /// <summary>
    /// Deletes a product by IV ID.
    /// </summary>
    public ProductDeleteBuilder Delete(string ivId) => new(ivId, _service, _errorHandler, _logger);

    /// <summary>
    /// Streams all products using cursor-based pagination.
    /// </summary>
    public ProductStreamBuilder Stream() => new(_service, _errorHandler, _logger);
}

/// <summary>
/// Builder for creating products.
/// </summary>
public sealed class ProductCreateBuilder : BuilderBase<ProductCreateBuilder, ProductResponse>
{
    private readonly IProductService _service;
    private double? _averagePrice;
    private string _barcode;
    private string? _brandId;
    private string? _categoryId;
    private string? _descAr;
    private string? _descEn;
    private string? _heroImageUrl;
    private bool? _isEnabled;
    private bool? _isPom;
    private bool? _isQuickCommerce;
    private bool? _isRefrigerated;
    private bool? _isShippable;
    /// <summary>
    /// The id starts empty, so execution fails unless WithId has set it.
    /// </summary>
    private string _ivId = "";
    private string? _nameAr;
    private string? _nameEn;
    private List<string>? _secondaryImagesUrls;

    /// <summary>
    /// These fields are internal rather than private so that ProductAttributesBuilder, which only
    /// holds a reference to this builder, can assign them. Each stays null until set and is copied
    /// into the request at execution.
    /// </summary>
    internal string? Asin;
    internal double? AveragePriceAfterVat;
    internal double? Buffer;
    internal string? Generic;
    internal List<string>? Generics;
    internal string? Gtin;
    internal string? HsaCode;
    internal bool? IsBreakable;
    internal bool? IsFastMoving;
    internal bool? IsRestricted;
    internal bool? IsWasfaty;
    internal string? Nsku;
    internal List<string>? RelatedSkus;

    internal string? SfdaCode;
    internal double? SitemapPriority;
    internal double? VatValue;

    internal ProductCreateBuilder(IProductService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    public ProductCreateBuilder WithId(string ivId)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(ivId);
        _ivId = ivId;
        return this;
    }

    /// <summary>
    /// Calling WithName again replaces both names. If nameAr is omitted on that later call, any
    /// earlier nameAr is cleared to null.
    /// </summary>
    public ProductCreateBuilder WithName(string nameEn, string? nameAr = null)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(nameEn);
        _nameEn = nameEn;
        _nameAr = nameAr;
        return this;
    }

    public ProductCreateBuilder WithDescription(string? descEn, string? descAr = null)
    {
        _descEn = descEn;
        _descAr = descAr;
        return this;
    }

    /// <summary>
    /// Sets the base price. VAT percentage is optional.
    /// If VAT percentage is provided and is greater than 1 (e.g. 15), it's treated as percentage.
    /// Maximum VAT percentage is 60%.
    /// </summary>
    public ProductCreateBuilder WithPrice(double price, double? vatPercentage = null)
    {
        // Zero is allowed; only negative prices throw.
        if (price < 0)
            throw new ArgumentOutOfRangeException(nameof(price), "Price cannot be negative");

        // The price is stored before the VAT check runs, so a call that throws on VAT still leaves
        // this price set on the builder.
        _averagePrice = price;

        // Auto-convert percentage to decimal if VAT > 1
        if (vatPercentage.HasValue)
        {
            // Values above 1 are read as percentages and values of 1 or less as fractions: 15
            // becomes 0.15, 0.15 stays 0.15, and 1 stays 1, which then fails the 0.6 cap. VAT is
            // stored before the cap check, so a rejected 70 remains as 0.7 on the builder. When
            // the check passes, the price after VAT is price × (1 + fraction), e.g. 100 with 15
            // gives 115. Omitting vatPercentage leaves any earlier VAT and after-VAT price
            // untouched.
            VatValue = vatPercentage.Value > 1 ? vatPercentage.Value / 100 : vatPercentage.Value;

            // Max VAT validation
            if (VatValue > 0.6)
                throw new ArgumentOutOfRangeException(nameof(vatPercentage),
                    $"VAT percentage {vatPercentage}% is too high. Maximum allowed is 60%");

            // Auto-calculate price after VAT
            AveragePriceAfterVat = price * (1 + VatValue.Value);
        }

        return this;
    }

    public ProductCreateBuilder InCategory(string categoryId)
    {
        // Null, empty or whitespace ids are silently ignored and keep any earlier category. The
        // query builder's InCategory differs: it stores whatever it receives.
        if (!string.IsNullOrWhiteSpace(categoryId))
            _categoryId = categoryId;
        return this;
    }

    public ProductCreateBuilder WithBrand(string brandId)
    {
        if (!string.IsNullOrWhiteSpace(brandId))
            _brandId = brandId;
        return this;
    }

    /// <summary>
    /// Sets custom barcode. If not provided, IvId will be used as barcode.
    /// </summary>
    public ProductCreateBuilder WithBarcode(string barcode)
    {
        // No check is made here. A null or whitespace barcode makes execution fall back to the id.
        _barcode = barcode;
        return this;
    }

    public ProductCreateBuilder WithImages(string heroImageUrl, params string[] secondaryImages)
    {
        _heroImageUrl = heroImageUrl;
        // An empty secondary list becomes null rather than an empty list. Otherwise the params
        // array is copied into a new list.
        _secondaryImagesUrls = secondaryImages.Length > 0 ? secondaryImages.ToList() : null;
        return this;
    }

    /// <summary>
    /// This method and the three flag setters that follow can only set true. A flag that is never
    /// set stays null here and reaches the request either as null or as a default chosen at
    /// execution.
    /// </summary>
    public ProductCreateBuilder EnableQuickCommerce()
    {
        _isQuickCommerce = true;
        return this;
    }

    public ProductCreateBuilder EnableShipping()
    {
        _isShippable = true;
        return this;
    }

    public ProductCreateBuilder AsRefrigerated()
    {
        _isRefrigerated = true;
        return this;
    }

    public ProductCreateBuilder AsPrescriptionOnly()
    {
        _isPom = true;
        return this;
    }

    public ProductCreateBuilder AsEnabled(bool enabled = true)
    {
        _isEnabled = enabled;
        return this;
    }

    /// <summary>
    /// The configure callback runs immediately and synchronously against a new attributes builder
    /// bound to this instance. That attributes builder is then discarded; only its writes to this
    /// builder's internal fields remain. Calling WithAttributes twice layers the settings, and
    /// later values overwrite earlier ones.
    /// </summary>
    public ProductCreateBuilder WithAttributes(Action<ProductAttributesBuilder> configure)
    {
        var attributesBuilder = new ProductAttributesBuilder(this);
        configure(attributesBuilder);
        return this;
    }

    protected override async Task<ProductResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Only the id is mandatory; every other setting may be absent.
        if (string.IsNullOrWhiteSpace(_ivId))
            throw new InvalidOperationException("Product ID is required. Call WithId() before executing.");

        // Auto-populate barcode from IvId if not provided
        var barcode = string.IsNullOrWhiteSpace(_barcode) ? _ivId : _barcode;

        // Defaults are applied here: the barcode falls back to the id, IsShippable, IsRefrigerated
        // and IsFastMoving default to false, and IsEnabled defaults to true. IsMedicine is always
        // 0. Lists are copied with ToList, so later changes to the builder do not alter the
        // request.
        var request = new ProductRequest
        {
            IvId = _ivId,
            NameEn = _nameEn,
            NameAr = _nameAr,
            DescEn = _descEn,
            DescAr = _descAr,
            AveragePrice = _averagePrice,
            AveragePriceAfterVat = AveragePriceAfterVat,
            VatValue = VatValue,
            CategoryId = _categoryId,
            BrandId = _brandId,
            Barcode = barcode,
            HeroImageUrl = _heroImageUrl,
            SecondaryImagesUrls = _secondaryImagesUrls?.ToList(),
            IsQuickCommerce = _isQuickCommerce,
            IsShippable = _isShippable ?? false,
            IsRefrigerated = _isRefrigerated ?? false,
            IsPom = _isPom,
            IsEnabled = _isEnabled ?? true,
            Gtin = Gtin,
            Asin = Asin,
            RelatedSkus = RelatedSkus?.ToList(),
            Generics = Generics?.ToList(),
            Generic = Generic,
            SfdaCode = SfdaCode,
            HsaCode = HsaCode,
            Nsku = Nsku,
            Buffer = Buffer,
            SitemapPriority = SitemapPriority,
            IsFastMoving = IsFastMoving ?? false,
            IsRestricted = IsRestricted,
            IsBreakable = IsBreakable,
            IsWasfaty = IsWasfaty,
            IsMedicine = 0
        };

        return await _service.CreateAsync(request, cancellationToken).ConfigureAwait(false);
    }
}

/// <summary>
/// Builder for additional product attributes used when creating products.
/// Allows setting creation-specific attributes like pricing, tax, etc.
/// </summary>
public sealed class ProductAttributesBuilder
{
    /// <summary>
    /// Every setter writes through to this parent, so the attributes builder holds no state of its
    /// own.
    /// </summary>
    private readonly ProductCreateBuilder _parent;

    internal ProductAttributesBuilder(ProductCreateBuilder parent)
    {
        _parent = parent ?? throw new ArgumentNullException(nameof(parent));
    }

    public ProductAttributesBuilder Gtin(string gtin)
    {
        _parent.Gtin = gtin;
        return this;
    }

    public ProductAttributesBuilder Asin(string asin)
    {
        _parent.Asin = asin;
        return this;
    }

    public ProductAttributesBuilder RelatedSkus(params string[] skus)
    {
        // Empty params set the list to null, overwriting any earlier value.
        _parent.RelatedSkus = skus.Length > 0 ? skus.ToList() : null;
        return this;
    }

    public ProductAttributesBuilder Generics(params string[] generics)
    {
        _parent.Generics = generics.Length > 0 ? generics.ToList() : null;
        return this;
    }

    public ProductAttributesBuilder Generic(string generic)
    {
        _parent.Generic = generic;
        return this;
    }

    public ProductAttributesBuilder SfdaCode(string code)
    {
        _parent.SfdaCode = code;
        return this;
    }

    public ProductAttributesBuilder HsaCode(string code)
    {
        _parent.HsaCode = code;
        return this;
    }

    public ProductAttributesBuilder Nsku(string nsku)
    {
        _parent.Nsku = nsku;
        return this;
    }

    public ProductAttributesBuilder Buffer(double buffer)
    {
        // Bounds are inclusive, so 0 and 100 are accepted while -0.1 or 100.1 throw.
        if (buffer < 0 || buffer > 100)
            throw new ArgumentOutOfRangeException(nameof(buffer), "Buffer must be between 0 and 100");

        _parent.Buffer = buffer;
        return this;
    }

    public ProductAttributesBuilder SitemapPriority(double priority)
    {
        // The range is inclusive 0 to 1, so 0.5 is accepted and 1.5 throws.
        if (priority < 0 || priority > 1)
            throw new ArgumentOutOfRangeException(nameof(priority), "Sitemap priority must be between 0 and 1");

        _parent.SitemapPriority = priority;
        return this;
    }

    public ProductAttributesBuilder VatValue(double vatValue)
    {
        // No percentage conversion happens here: 15 is stored as 15 and 0.15 as 0.15, and
        // AveragePriceAfterVat is not recalculated. Whichever of WithPrice and this setter runs
        // last decides the VAT value.
        if (vatValue < 0 || vatValue > 100)
            throw new ArgumentOutOfRangeException(nameof(vatValue), "VAT value must be between 0 and 100");

        _parent.VatValue = vatValue;
        return this;
    }

    public ProductAttributesBuilder AveragePriceAfterVat(double priceAfterVat)
    {
        if (priceAfterVat < 0)
            throw new ArgumentOutOfRangeException(nameof(priceAfterVat), "Average price after VAT cannot be negative");

        // This overwrites any value WithPrice derived. It is in turn overwritten if WithPrice is
        // called afterwards with a VAT percentage.
        _parent.AveragePriceAfterVat = priceAfterVat;
        return this;
    }

    public ProductAttributesBuilder IsFastMoving(bool value = true)
    {
        _parent.IsFastMoving = value;
        return this;
    }

    public ProductAttributesBuilder IsRestricted(bool value = true)
    {
        _parent.IsRestricted = value;
        return this;
    }

    public ProductAttributesBuilder IsBreakable(bool value = true)
    {
        _parent.IsBreakable = value;
        return this;
    }

    public ProductAttributesBuilder IsWasfaty(bool value = true)
    {
        _parent.IsWasfaty = value;
        return this;
    }
}

/// <summary>
/// Builder for querying/listing products.
/// </summary>
public sealed class ProductQueryBuilder : BuilderBase<ProductQueryBuilder, ProductListResponse>
{
    private readonly IProductService _service;
    private string? _brandId;
    private string? _categoryId;
    private bool? _enabled;
    private bool? _isFastMoving;
    private bool? _isQuickCommerce;
    private bool? _isRefrigerated;
    /// <summary>
    /// Page 1 and 50 items apply when Page or Take is not called.
    /// </summary>
    private int _limit = 50;
    private string? _orderBy;
    private int _page = 1;
    private string? _search;

    internal ProductQueryBuilder(IProductService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// Sets the OrderBy parameter for sorting results.
    /// </summary>
    public ProductQueryBuilder OrderBy(string orderBy)
    {
        _orderBy = orderBy ?? throw new ArgumentNullException(nameof(orderBy));
        return this;
    }

    public ProductQueryBuilder SearchFor(string searchTerm)
    {
        // Search terms and the category and brand ids are stored without any null or whitespace
        // check.
        _search = searchTerm;
        return this;
    }

    public ProductQueryBuilder InCategory(string categoryId)
    {
        _categoryId = categoryId;
        return this;
    }

    public ProductQueryBuilder FromBrand(string brandId)
    {
        _brandId = brandId;
        return this;
    }

    /// <summary>
    /// Each filter method can only set true. A filter that is never called stays null in the
    /// request.
    /// </summary>
    public ProductQueryBuilder EnabledOnly()
    {
        _enabled = true;
        return this;
    }

    public ProductQueryBuilder FastMovingOnly()
    {
        _isFastMoving = true;
        return this;
    }

    public ProductQueryBuilder QuickCommerceOnly()
    {
        _isQuickCommerce = true;
        return this;
    }

    public ProductQueryBuilder RefrigeratedOnly()
    {
        _isRefrigerated = true;
        return this;
    }

    public ProductQueryBuilder Page(int page)
    {
        if (page < 1)
            throw new ArgumentOutOfRangeException(nameof(page), "Page must be at least 1");

        _page = page;
        return this;
    }

    public ProductQueryBuilder Take(int limit)
    {
        if (limit < 1 || limit > 100)
            throw new ArgumentOutOfRangeException(nameof(limit), "Limit must be between 1 and 100");

        _limit = limit;
        return this;
    }

    protected override async Task<ProductListResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Paging and filter fields are copied into the list request. Page and Take have already
        // enforced the paging ranges.
        var request = new ProductListRequest
        {
            Page = _page,
            Limit = _limit,
            Search = _search,
            CategoryId = _categoryId,
            BrandId = _brandId,
            Enabled = _enabled,
            IsFastMoving = _isFastMoving,
            IsQuickCommerce = _isQuickCommerce,
            IsRefrigerated = _isRefrigerated
        };

        return await _service.ListAsync(request, cancellationToken).ConfigureAwait(false);
    }
}
