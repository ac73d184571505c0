using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Fluent builder for updating an existing product.
/// Only modified properties are tracked for the request.
/// </summary>
public sealed class ProductUpdateBuilder : BuilderBase<ProductUpdateBuilder, ProductResponse>
{
    /// <summary>
    /// Target product id; it is sent both as the route argument to UpdateAsync and inside the
    /// request body as IvId.
    /// </summary>
    private readonly string _ivId;
    private readonly IProductService _service;
    /// <summary>
    /// Names of fields set on this builder. The sub-builder shares this same set instance, so
    /// attribute calls are recorded here too.
    /// </summary>
    private readonly HashSet<string> _modifiedFields = new();

    // Product fields
    private string? _nameEn, _nameAr, _descEn, _descAr;
    /// <summary>
    /// Nullable so that an unset field stays null in the request; a value of zero is still a
    /// deliberate update.
    /// </summary>
    private double? _averagePrice, _averagePriceAfterVat, _vatValue;
    private bool? _isEnabled;
    private string? _categoryId, _brandId, _barcode, _heroImageUrl;
    private List<string>? _secondaryImagesUrls;
    private bool? _isQuickCommerce, _isShippable, _isRefrigerated, _isPom;
    private string? _gtin, _asin;
    private List<string>? _relatedSkus, _generics;
    private string? _generic, _sfdaCode, _hsaCode, _nsku;
    private double? _buffer, _sitemapPriority;
    private bool? _isFastMoving, _isRestricted, _isBreakable, _isWasfaty;

    internal ProductUpdateBuilder(
        string ivId,
        IProductService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        // Rejects null, empty and whitespace-only ids before any call to the service is built.
        ArgumentException.ThrowIfNullOrWhiteSpace(ivId);
        _ivId = ivId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// Updates the product name. Bilingual support.
    /// </summary>
    /// <param name="nameEn">English name</param>
    /// <param name="nameAr">Arabic name (optional)</param>
    public ProductUpdateBuilder WithName(string nameEn, string? nameAr = null)
    {
        // The Arabic name is overwritten even when null is passed, but it is only marked as
        // modified when a value is given.
        _nameEn = nameEn;
        _nameAr = nameAr;
        _modifiedFields.Add("NameEn");
        // A null Arabic name leaves "NameAr" out of the modified set rather than recording a
        // clear.
        if (nameAr is not null) _modifiedFields.Add("NameAr");
        return this;
    }

    /// <summary>
    /// Updates the product price.
    /// </summary>
    /// <param name="price">The new price</param>
    public ProductUpdateBuilder WithPrice(double price)
    {
        // Zero is accepted; only values below zero throw. Nothing here sets the VAT-inclusive
        // price.
        if (price < 0)
            throw new ArgumentOutOfRangeException(nameof(price), "Price cannot be negative");

        _averagePrice = price;
        _modifiedFields.Add("AveragePrice");
        return this;
    }

    /// <summary>
    /// Enables the product.
    /// </summary>
    public ProductUpdateBuilder Enable() => SetEnabled(true);

    /// <summary>
    /// Disables the product.
    /// </summary>
    public ProductUpdateBuilder Disable() => SetEnabled(false);

    /// <summary>
    /// Enable and Disable share this path, so a later call overwrites the earlier one and
    /// "IsEnabled" stays in the set once.
    /// </summary>
    private ProductUpdateBuilder SetEnabled(bool enabled)
    {
        _isEnabled = enabled;
        _modifiedFields.Add("IsEnabled");
        return this;
    }

    /// <summary>
    /// Updates specific product attributes in a callback for better readability.
    /// </summary>
    /// <param name="configure">Configuration delegate for attributes</param>
    public ProductUpdateBuilder WithAttributes(Action<ProductUpdateAttributesBuilder> configure)
    {
        // The sub-builder writes straight into this builder's fields and the shared modified set,
        // so its changes need no merge step.
        var attributesBuilder = new ProductUpdateAttributesBuilder(this, _modifiedFields);
        // The callback runs at once, and an exception from it propagates to the caller with
        // whatever changes it made before throwing.
        configure(attributesBuilder);
        return this;
    }

    /// <summary>
    /// Sub-builder for updating product attributes.
    /// </summary>
    public sealed class ProductUpdateAttributesBuilder
    {
        private readonly HashSet<string> _modifiedFields;
        private readonly ProductUpdateBuilder _parent;

        /// <summary>
        /// Takes the parent's own set, not a copy; a separate set here would lose attribute changes
        /// from the request tracking.
        /// </summary>
        internal ProductUpdateAttributesBuilder(
            ProductUpdateBuilder parent,
            HashSet<string> modifiedFields)
        {
            _parent = parent ?? throw new ArgumentNullException(nameof(parent));
            _modifiedFields = modifiedFields ?? throw new ArgumentNullException(nameof(modifiedFields));
        }

        /// <summary>
        /// Updates description in English and optional Arabic.
        /// </summary>
        /// <param name="descEn">English description</param>
        /// <param name="descAr">Arabic description (optional)</param>
        public ProductUpdateAttributesBuilder Description(string descEn, string? descAr = null)
        {
            // As with the name, the Arabic description is overwritten even with null but is marked
            // modified only when given.
            _parent._descEn = descEn;
            _parent._descAr = descAr;
            _modifiedFields.Add("DescEn");
            if (descAr is not null) _modifiedFields.Add("DescAr");
            return this;
        }

        /// <summary>
        /// Updates the product category.
        /// </summary>
        /// <param name="categoryId">Category ID in Calrezo</param>
        public ProductUpdateAttributesBuilder Category(string categoryId)
        {
            _parent._categoryId = categoryId;
            _modifiedFields.Add("CategoryId");
            return this;
        }

        /// <summary>
        /// Updates the product brand.
        /// </summary>
        /// <param name="brandId">Brand ID in Calrezo</param>
        public ProductUpdateAttributesBuilder Brand(string brandId)
        {
            _parent._brandId = brandId;
            _modifiedFields.Add("BrandId");
            return this;
        }

        /// <summary>
        /// Updates the product barcode.
        /// </summary>
        /// <param name="barcode">EAN/UPC barcode</param>
        public ProductUpdateAttributesBuilder Barcode(string barcode)
        {
            _parent._barcode = barcode;
            _modifiedFields.Add("Barcode");
            return this;
        }

        /// <summary>
        /// Updates the hero/main image URL.
        /// </summary>
        public ProductUpdateAttributesBuilder HeroImage(string heroImageUrl)
        {
            _parent._heroImageUrl = heroImageUrl;
            _modifiedFields.Add("HeroImageUrl");
            return this;
        }

        /// <summary>
        /// Updates secondary images.
        /// </summary>
        public ProductUpdateAttributesBuilder SecondaryImages(params string[] secondaryImages)
        {
            // An empty argument list stores null yet still marks the field modified, so in the
            // request it looks the same as an untouched field.
            _parent._secondaryImagesUrls = secondaryImages.Length > 0 ? secondaryImages.ToList() : null;
            _modifiedFields.Add("SecondaryImagesUrls");
            return this;
        }

        /// <summary>
        /// Marks as quick commerce eligible.
        /// </summary>
        public ProductUpdateAttributesBuilder QuickCommerce(bool enabled)
        {
            _parent._isQuickCommerce = enabled;
            _modifiedFields.Add("IsQuickCommerce");
            return this;
        }

        /// <summary>
        /// Marks as shippable.
        /// </summary>
        public ProductUpdateAttributesBuilder Shippable(bool enabled)
        {
            _parent._isShippable = enabled;
            _modifiedFields.Add("IsShippable");
            return this;
        }

        /// <summary>
        /// Marks as refrigerated product.
        /// </summary>
        public ProductUpdateAttributesBuilder Refrigerated(bool enabled)
        {
            _parent._isRefrigerated = enabled;
            _modifiedFields.Add("IsRefrigerated");
            return this;
        }

        /// <summary>
        /// Marks as prescription only medication.
        /// </summary>
        public ProductUpdateAttributesBuilder PrescriptionOnly(bool enabled)
        {
            _parent._isPom = enabled;
            _modifiedFields.Add("IsPom");
            return this;
        }

        /// <summary>
        /// Updates the GTIN code.
        /// </summary>
        public ProductUpdateAttributesBuilder Gtin(string gtin)
        {
            _parent._gtin = gtin;
            _modifiedFields.Add("Gtin");
            return this;
        }

        /// <summary>
        /// Updates the ASIN code.
        /// </summary>
        public ProductUpdateAttributesBuilder Asin(string asin)
        {
            _parent._asin = asin;
            _modifiedFields.Add("Asin");
            return this;
        }

        /// <summary>
        /// Updates related SKUs.
        /// </summary>
        public ProductUpdateAttributesBuilder RelatedSkus(params string[] skus)
        {
            // Same rule as the image list: no SKUs gives null while "RelatedSkus" is still
            // recorded.
            _parent._relatedSkus = skus.Length > 0 ? skus.ToList() : null;
            _modifiedFields.Add("RelatedSkus");
            return this;
        }

        /// <summary>
        /// Updates generics list.
        /// </summary>
        public ProductUpdateAttributesBuilder Generics(params string[] generics)
        {
            // Same rule: an empty generics list becomes null but stays marked as modified.
            _parent._generics = generics.Length > 0 ? generics.ToList() : null;
            _modifiedFields.Add("Generics");
            return this;
        }

        /// <summary>
        /// Updates generic name.
        /// </summary>
        public ProductUpdateAttributesBuilder Generic(string generic)
        {
            _parent._generic = generic;
            _modifiedFields.Add("Generic");
            return this;
        }

        /// <summary>
        /// Updates SFDA code.
        /// </summary>
        public ProductUpdateAttributesBuilder SfdaCode(string code)
        {
            _parent._sfdaCode = code;
            _modifiedFields.Add("SfdaCode");
            return this;
        }

        /// <summary>
        /// Updates HSA code.
        /// </summary>
        public ProductUpdateAttributesBuilder HsaCode(string code)
        {
            _parent._hsaCode = code;
            _modifiedFields.Add("HsaCode");
            return this;
        }

        /// <summary>
        /// Updates NSKU.
        /// </summary>
        public ProductUpdateAttributesBuilder Nsku(string nsku)
        {
            _parent._nsku = nsku;
            _modifiedFields.Add("Nsku");
            return this;
        }

        /// <summary>
        /// Updates stock buffer percentage.
        /// </summary>
        public ProductUpdateAttributesBuilder Buffer(double buffer)
        {
            // Range is inclusive at both ends; 0 and 100 are accepted.
            if (buffer is < 0 or > 100)
                throw new ArgumentOutOfRangeException(nameof(buffer), "Buffer must be between 0 and 100");
            _parent._buffer = buffer;
            _modifiedFields.Add("Buffer");
            return this;
        }

        /// <summary>
        /// Updates sitemap priority.
        /// </summary>
        public ProductUpdateAttributesBuilder SitemapPriority(double priority)
        {
            // Inclusive range 0 to 1; values outside it throw before any field changes.
            if (priority is < 0 or > 1)
                throw new ArgumentOutOfRangeException(nameof(priority), "Sitemap priority must be between 0 and 1");
            _parent._sitemapPriority = priority;
            _modifiedFields.Add("SitemapPriority");
            return this;
        }

        /// <summary>
        /// Marks as fast moving product.
        /// </summary>
        public ProductUpdateAttributesBuilder FastMoving(bool enabled)
        {
            _parent._isFastMoving = enabled;
            _modifiedFields.Add("IsFastMoving");
            return this;
        }

        /// <summary>
        /// Marks as restricted.
        /// </summary>
        public ProductUpdateAttributesBuilder Restricted(bool enabled)
        {
            _parent._isRestricted = enabled;
            _modifiedFields.Add("IsRestricted");
            return this;
        }

        /// <summary>
        /// Marks as breakable.
        /// </summary>
        public ProductUpdateAttributesBuilder Breakable(bool enabled)
        {
            _parent._isBreakable = enabled;
            _modifiedFields.Add("IsBreakable");
            return this;
        }

        /// <summary>
        /// Marks as wasfaty product.
        /// </summary>
        public ProductUpdateAttributesBuilder Wasfaty(bool enabled)
        {
            _parent._isWasfaty = enabled;
            _modifiedFields.Add("IsWasfaty");
            return this;
        }

        /// <summary>
        /// Calculates and sets VAT with price including VAT.
        /// </summary>
        /// <param name="vatValue">VAT percentage</param>
        /// <param name="price">Base price</param>
        public ProductUpdateAttributesBuilder Vat(double vatValue, double price)
        {
            // VAT is a percentage, not a fraction. For example, vatValue 15 and price 100 give 100
            // × 1.15 = 115.
            _parent._vatValue = vatValue;
            // Uses the price passed here, not the one from WithPrice, and does not set the base
            // average price.
            _parent._averagePriceAfterVat = price * (1 + vatValue / 100);
            _modifiedFields.Add("VatValue");
            _modifiedFields.Add("AveragePriceAfterVat");
            return this;
        }
    }

    /// <inheritdoc />
    protected override async Task<ProductResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // An update with nothing set is still sent; the only effect is the warning.
        if (_modifiedFields.Count == 0)
        {
            Logger?.LogWarning("No fields modified for product update {ProductId}", _ivId);
        }

        // Every field is copied whether or not it is in the modified set; unset fields remain
        // null.
        var request = new ProductRequest
        {
            IvId = _ivId,
            NameEn = _nameEn,
            NameAr = _nameAr,
            DescEn = _descEn,
            DescAr = _descAr,
            AveragePrice = _averagePrice,
            AveragePriceAfterVat = _averagePriceAfterVat,
            VatValue = _vatValue,
            CategoryId = _categoryId,
            BrandId = _brandId,
            Barcode = _barcode,
            HeroImageUrl = _heroImageUrl,
            SecondaryImagesUrls = _secondaryImagesUrls?.ToList(),
            IsQuickCommerce = _isQuickCommerce,
            IsShippable = _isShippable,
            IsRefrigerated = _isRefrigerated,
            IsPom = _isPom,
            IsEnabled = _isEnabled,
            Gtin = _gtin,
            Asin = _asin,
            RelatedSkus = _relatedSkus?.ToList(),
            Generics = _generics?.ToList(),
            Generic = _generic,
            SfdaCode = _sfdaCode,
            HsaCode = _hsaCode,
            Nsku = _nsku,
            Buffer = _buffer,
            SitemapPriority = _sitemapPriority,
            IsFastMoving = _isFastMoving,
            IsRestricted = _isRestricted,
            IsBreakable = _isBreakable,
            IsWasfaty = _isWasfaty
        };

        // The request is built fresh on each run, and the lists are copied, so later edits to the
        // builder's lists do not change a request already sent.
        return await _service.UpdateAsync(_ivId, request, cancellationToken).ConfigureAwait(false);
    }
}
