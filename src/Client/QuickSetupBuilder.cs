/*
 * Collects sample counts and product and branch defaults, then ExecuteAsync creates that sample
 * data through the client and reports the outcome in a QuickSetupResult. The run first initializes
 * the client and reads the existing counts. It then creates all products concurrently and waits
 * for them, then all branches the same way. Last, if enabled, it creates a SKU for each pairing of
 * listed sample product and sample branch. The one result object is passed to every helper, which
 * adds created counts and records errors instead of throwing, so one failed item does not stop its
 * batch. Only cancellation, from the caller or the timeout, is rethrown and ends the run early.
 */
using System.Diagnostics;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;

namespace ObleNia.Client;

/// <summary>
/// Builder for quick setup operations with enterprise-grade cancellation and timeout support
/// </summary>
public sealed class QuickSetupBuilder
{
    private readonly BaseCalrezoClient _client;
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger? _logger;
    /// <summary>
    /// Created eagerly so the ConfigureProducts and ConfigureBranches callbacks always receive a
    /// non-null instance to change.
    /// </summary>
    private readonly BranchSetupConfiguration _branchConfig = new();
    private readonly ProductSetupConfiguration _productConfig = new();
    /// <summary>
    /// Zero until WithSampleBranches is called, so by default the branch phase is skipped.
    /// </summary>
    private int _branchCount;
    private bool _createSkusForProducts;
    /// <summary>
    /// Applied only when ExecuteAsync starts, so it covers the whole run, not each request.
    /// </summary>
    private TimeSpan _operationTimeout = TimeSpan.FromMinutes(5);
    /// <summary>
    /// Zero until WithSampleProducts is called; the parameter default of 5 applies only when that
    /// method is called without an argument.
    /// </summary>
    private int _productCount;

    /// <summary>
    /// The logger may be null; every log call below uses the null-conditional operator, so logging
    /// is optional.
    /// </summary>
    internal QuickSetupBuilder(
        BaseCalrezoClient client,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        _logger = logger;
    }

    /// <summary>
    /// Set how many sample products to create
    /// </summary>
    public QuickSetupBuilder WithSampleProducts(int count = 5)
    {
        // Inclusive range: 0 is accepted and skips product creation entirely.
        if (count < 0 || count > 100)
            throw new ArgumentOutOfRangeException(nameof(count), "Product count must be between 0 and 100.");

        _productCount = count;
        return this;
    }

    /// <summary>
    /// Set how many sample branches to create
    /// </summary>
    public QuickSetupBuilder WithSampleBranches(int count = 3)
    {
        // Inclusive range 0 to 50; 0 skips the branch phase and so also the SKU phase.
        if (count < 0 || count > 50)
            throw new ArgumentOutOfRangeException(nameof(count), "Branch count must be between 0 and 50.");

        _branchCount = count;
        return this;
    }

    /// <summary>
    /// Set whether to automatically create SKUs after products and branches
    /// </summary>
    public QuickSetupBuilder CreateSkusAutomatically(bool create = true)
    {
        // Even when set, SKUs are only attempted if this run actually created at least one product
        // and one branch.
        _createSkusForProducts = create;
        return this;
    }

    /// <summary>
    /// Set timeout for the entire setup operation
    /// </summary>
    public QuickSetupBuilder WithTimeout(TimeSpan timeout)
    {
        // A zero timeout would make the timeout token cancel at once, and a negative one is
        // meaningless, so both are rejected.
        ArgumentOutOfRangeException.ThrowIfLessThanOrEqual(timeout, TimeSpan.Zero);
        _operationTimeout = timeout;
        return this;
    }

    /// <summary>
    /// Configure product creation defaults
    /// </summary>
    public QuickSetupBuilder ConfigureProducts(Action<ProductSetupConfiguration> configure)
    {
        ArgumentNullException.ThrowIfNull(configure);
        // The callback runs immediately against the shared configuration, so repeated calls
        // accumulate and a later setter call overwrites an earlier one.
        configure(_productConfig);
        return this;
    }

    /// <summary>
    /// Configure branch creation defaults
    /// </summary>
    public QuickSetupBuilder ConfigureBranches(Action<BranchSetupConfiguration> configure)
    {
        ArgumentNullException.ThrowIfNull(configure);
        configure(_branchConfig);
        return this;
    }

    /// <summary>
    /// Execute quick setup using the given JWT token
    /// </summary>
    public async Task<QuickSetupResult> ExecuteAsync(string jwtToken,
        CancellationToken cancellationToken = default)
    {
        // Checked before the try block, so a missing token throws to the caller rather than being
        // recorded in a result.
        ArgumentException.ThrowIfNullOrWhiteSpace(jwtToken);

        // The timer starts here, so the timeout budget includes initialization and the
        // existing-count fetch as well as every creation phase.
        using var timeoutCts = new CancellationTokenSource(_operationTimeout);
        // Passed to every call below, so either the caller's token or the timeout stops all
        // outstanding work.
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token);

        var result = new QuickSetupResult { StartedAt = DateTimeOffset.UtcNow };

        try
        {
            _logger?.LogDebug("Initializing client with JWT token");
            await _client.InitializeAsync(jwtToken, linkedCts.Token).ConfigureAwait(false);

            _logger?.LogDebug("Fetching existing setup information");
            // The existing counts are only copied into the result; they do not change how many
            // items are created.
            var quickSetupResult = await _client.QuickSetupAsync(jwtToken, linkedCts.Token).ConfigureAwait(false);
            result.ExistingProductCount = quickSetupResult.ExistingProductCount;
            result.ExistingBranchCount = quickSetupResult.ExistingBranchCount;

            _logger?.LogInformation(
                "Starting quick setup: {ProductCount} products, {BranchCount} branches, SKUs: {CreateSkus}",
                _productCount, _branchCount, _createSkusForProducts);

            await ExecuteSetupOperationsAsync(result, linkedCts.Token).ConfigureAwait(false);

            // Helpers record per-item failures instead of throwing, so success is judged from the
            // recorded errors. If one of five products fails, the other four still count but
            // Success is false.
            result.Success = !result.HasErrors;
        }
        catch (OperationCanceledException ex) when (timeoutCts.IsCancellationRequested)
        {
            // The timeout filter is tested first, so when the timer and the caller have both
            // cancelled, the run is reported as a timeout.
            result.Success = false;
            var message = $"Quick setup operation timed out after {_operationTimeout}";
            result.RecordError("Setup", message, new TimeoutException(message, ex));
            _logger?.LogError(ex, "Quick setup timed out after {Timeout}", _operationTimeout);
        }
        catch (OperationCanceledException ex) when (cancellationToken.IsCancellationRequested)
        {
            // Reached only when the caller's own token was cancelled and the timer had not fired.
            result.Success = false;
            result.RecordError("Setup", "Operation was cancelled by user", ex);
            _logger?.LogInformation("Quick setup was cancelled by user");
        }
        catch (Exception ex)
        {
            // Also catches an OperationCanceledException raised by neither token, recording it as
            // an ordinary error.
            result.Success = false;
            result.RecordError("Setup", ex.Message, ex);
            _logger?.LogError(ex, "Quick setup failed with unexpected error");
        }
        finally
        {
            // In finally so timing and the summary log happen on success and on every caught
            // failure.
            result.CompletedAt = DateTimeOffset.UtcNow;
            result.Duration = result.CompletedAt - result.StartedAt;

            _logger?.LogInformation(
                "Quick setup completed in {Duration:F2}s. Success: {Success}, Products: {Products}, Branches: {Branches}, SKUs: {SKUs}",
                result.Duration.TotalSeconds,
                result.Success,
                result.CreatedProductCount,
                result.CreatedBranchCount,
                result.CreatedSkuCount);
        }

        return result;
    }

    /// <summary>
    /// Products all finish before any branch starts, and SKUs come only after both. Because helpers
    /// swallow non-cancellation errors, each WhenAll normally ends in a fault only through
    /// cancellation.
    /// </summary>
    private async Task ExecuteSetupOperationsAsync(QuickSetupResult result, CancellationToken cancellationToken)
    {
        var productTasks = new List<Task>();
        var branchTasks = new List<Task>();

        // Create products, then branches, each batch in parallel
        if (_productCount > 0)
        {
            _logger?.LogDebug("Creating {ProductCount} products in parallel", _productCount);
            for (var i = 1; i <= _productCount; i++)
            {
                // Each call starts its request right away, so all products are in flight together
                // and update the shared result concurrently.
                productTasks.Add(CreateSampleProductAsync(i, result, cancellationToken));
            }

            await Task.WhenAll(productTasks).ConfigureAwait(false);
        }

        if (_branchCount > 0)
        {
            _logger?.LogDebug("Creating {BranchCount} branches in parallel", _branchCount);
            for (var i = 1; i <= _branchCount; i++)
            {
                branchTasks.Add(CreateSampleBranchAsync(i, result, cancellationToken));
            }

            // Branch creation follows the same pattern as products, with every branch request in
            // flight at once.
            await Task.WhenAll(branchTasks).ConfigureAwait(false);
        }

        // SKU creation (still depends on products & branches)
        if (_createSkusForProducts && result is { CreatedProductCount: > 0, CreatedBranchCount: > 0 })
        {
            _logger?.LogDebug("Creating SKUs for products and branches");
            await CreateSkusAsync(result, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Creates one product with a deterministic ID, so a rerun targets the same IDs and lands in
    /// the conflict branch.
    /// </summary>
    private async Task CreateSampleProductAsync(int index, QuickSetupResult result, CancellationToken cancellationToken)
    {
        var stopwatch = Stopwatch.StartNew();
        // D3 zero-pads, so index 7 gives SAMPLE-PROD-007 and index 100 gives SAMPLE-PROD-100.
        var productId = $"SAMPLE-PROD-{index:D3}";

        try
        {
            // Lets tasks that have not yet sent a request stop before building it once
            // cancellation is requested.
            cancellationToken.ThrowIfCancellationRequested();

            // Tweak pricing deterministically by index for variety
            var price = 50 + (index * 10);
            // With price 50 + index × 10, index 3 gives price 80, and with VAT 0.15 the after-VAT
            // price is 92. The fallback only matters if VatPercentage is null.
            var vat = _productConfig.VatPercentage ?? 0.15;

            // Any configured barcode generator is called once per product. Otherwise index 12
            // yields 8900000000012. Sitemap priority falls back to 0.5 when not configured.
            var productRequest = new ProductRequest
            {
                IvId = productId,
                NameEn = $"Sample Product {index}",
                NameAr = $"منتج عينة {index}",
                AveragePrice = price,
                AveragePriceAfterVat = price * (1 + vat),
                VatValue = vat,
                // prefer configurable barcode generator (can be deterministic if desired)
                Barcode = _productConfig.DefaultBarcodeGenerator?.Invoke() ?? $"890000000{index:D4}",
                SitemapPriority = _productConfig.DefaultSitemapPriority ?? 0.5,
                IsEnabled = true
            };

            _logger?.LogDebug("Creating product {ProductId}", productId);

            // Forward the provided CancellationToken (do not ignore)
            await _client.Products.CreateAsync(productRequest, cancellationToken).ConfigureAwait(false);

            // Counted only after the create call returns, so conflicts and failures never add to
            // the count.
            result.IncrementCreatedProducts();
            _logger?.LogDebug("Product {ProductId} created successfully in {Duration}ms",
                productId, stopwatch.ElapsedMilliseconds);
        }
        catch (OperationCanceledException)
        {
            _logger?.LogWarning("Product creation cancelled for {ProductId}", productId);
            // Rethrown so the batch's WhenAll ends cancelled and ExecuteAsync's timeout or
            // cancellation handler runs.
            throw;
        }
        catch (CalrezoApiException apiEx) when (apiEx.StatusCode == System.Net.HttpStatusCode.Conflict)
        {
            // An HTTP 409 means the product exists; no error is recorded and nothing is counted.
            _logger?.LogWarning("Product {ProductId} already exists, skipping creation", productId);
        }
        catch (Exception ex)
        {
            // The key includes the index, so each failed product is recorded as a separate entry.
            result.RecordError($"CreateProduct-{index}",
                $"Failed to create product {productId}: {ex.Message}",
                ex);
            _logger?.LogError(ex, "Failed to create product {ProductId}", productId);
        }
    }

    private async Task CreateSampleBranchAsync(int index, QuickSetupResult result, CancellationToken cancellationToken)
    {
        var stopwatch = Stopwatch.StartNew();
        var branchId = $"SAMPLE-BRANCH-{index:D3}";

        try
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Build default or base location
            var location = new Location
            {
                Lat = _branchConfig.Location?.Lat ?? 25.2048 + (index * 0.01),
                Lon = _branchConfig.Location?.Lon ?? 55.2708 + (index * 0.01)
            };

            // The location above uses the configured point unchanged for every branch. Without
            // one, each branch shifts 0.01 degrees per index, so index 2 sits at 25.2248, 55.2908.
            // The status falls back to BranchStatus's default value when none is configured.
            var status = _branchConfig.DefaultStatus ?? default;

            // The multipart request is disposable; using releases it after the create call returns
            // or throws.
            using var branchRequest = new BranchMultipartRequest();
            branchRequest.IvId = branchId;
            branchRequest.NameEn = $"Sample Branch {index}";
            branchRequest.NameAr = $"فرع عينة {index}";
            branchRequest.Location = location;
            branchRequest.Status = status;
            branchRequest.Active = true;
            branchRequest.Email = $"branch{index}@example.com";
            // Null when no working hours were configured.
            branchRequest.WorkingHours = _branchConfig.DefaultWorkingHours;
            // No images are sent for sample branches.
            branchRequest.HeroImage = null;
            branchRequest.BannerImage = null;
            branchRequest.Photos = null;

            _logger?.LogDebug(
                "Creating branch {BranchId} with status {Status} at location ({Lat},{Lon})",
                branchId, status, location.Lat, location.Lon);

            await _client.Branches.CreateWithImagesAsync(branchRequest, cancellationToken).ConfigureAwait(false);

            // As with products, only successful creations are counted.
            result.IncrementCreatedBranches();
            _logger?.LogDebug("Branch {BranchId} created successfully in {Duration}ms",
                branchId, stopwatch.ElapsedMilliseconds);
        }
        catch (OperationCanceledException)
        {
            _logger?.LogWarning("Branch creation cancelled for {BranchId}", branchId);
            throw;
        }
        catch (CalrezoApiException apiEx) when (apiEx.StatusCode == System.Net.HttpStatusCode.Conflict)
        {
            // A conflict means the branch exists; it is neither counted nor recorded as an error.
            _logger?.LogWarning("Branch {BranchId} already exists, skipping creation", branchId);
        }
        catch (CalrezoValidationException valEx)
        {
            // Validation failures get their own message, and the log lists each field as "field:
            // message", comma separated.
            result.RecordError($"CreateBranch-{index}",
                $"Validation failed for branch {branchId}: {valEx.Message}",
                valEx);
            _logger?.LogError(valEx, "Validation error creating branch {BranchId}. Details: {ValidationErrors}",
                branchId,
                string.Join(", ", valEx.ValidationErrors.Select(e => $"{e.Field}: {e.Message}")));
        }
        catch (Exception ex)
        {
            // Any other failure is recorded per branch index and does not stop the remaining
            // branches.
            result.RecordError($"CreateBranch-{index}",
                $"Failed to create branch {branchId}: {ex.Message}",
                ex);
            _logger?.LogError(ex, "Failed to create branch {BranchId}", branchId);
        }
    }

    /// <summary>
    /// Lists products and branches from the service and pairs only those whose IDs carry the sample
    /// prefixes.
    /// </summary>
    private async Task CreateSkusAsync(QuickSetupResult result, CancellationToken cancellationToken)
    {
        try
        {
            cancellationToken.ThrowIfCancellationRequested();

            // fetch a small set of sample products & branches
            var productLimit = Math.Min(_productCount, 10);
            // The prefix filter below runs only on the items this listing returns. With five
            // products requested, the limit is 5, and if those five are not samples no SKUs are
            // made.
            var productsResponse = await _client.Products.ListAsync(new ProductListRequest { Limit = productLimit },
                cancellationToken).ConfigureAwait(false);

            // Caps the branch listing at 5 regardless of how many branches were created.
            var branchLimit = Math.Min(_branchCount, 5);
            var branchesResponse =
                await _client.Branches.ListAsync(new BranchListRequest { Limit = branchLimit },
                    cancellationToken).ConfigureAwait(false);

            // At most 5 products and 3 branches are used, so at most 15 SKUs are created.
            var products = productsResponse.Data.Where(p => p.IvId.StartsWith("SAMPLE-PROD-")).Take(5).ToList();
            var branches = branchesResponse.Branches.Where(b => b.IvId.StartsWith("SAMPLE-BRANCH-")).Take(3).ToList();

            if (products.Count == 0 || branches.Count == 0)
            {
                _logger?.LogWarning("No sample products or branches found for SKU creation");
                return;
            }

            // Pairs every product with every branch, for example 2 products and 3 branches give 6
            // concurrent SKU tasks.
            var skuTasks = products.SelectMany(product => branches, (product, branch) => CreateSkuAsync(product, branch, result, cancellationToken)).ToList();

            await Task.WhenAll(skuTasks).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            _logger?.LogWarning("SKU creation was cancelled");
            throw;
        }
        catch (Exception ex)
        {
            // Catches failures of the listing calls and the like; individual SKU failures are
            // recorded in CreateSkuAsync and do not reach here.
            result.RecordError("CreateSkus", $"Failed to create SKUs: {ex.Message}", ex);
            _logger?.LogError(ex, "Failed to create SKUs");
        }
    }

    private async Task CreateSkuAsync(ProductResponse product, BranchResponse branch,
        QuickSetupResult result,
        CancellationToken cancellationToken)
    {
        // For example SAMPLE-PROD-001-SAMPLE-BRANCH-002.
        var skuId = $"{product.IvId}-{branch.IvId}";

        try
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Price falls back to 0 when the product has none. Random.Shared.Next(50, 200) gives
            // 50 to 199, because the upper bound is exclusive, and is usable from the concurrent
            // tasks. The barcode is copied from the product.
            var skuRequest = new SkuRequest
            {
                IvId = skuId,
                BranchIvId = branch.IvId,
                ProductIvId = product.IvId,
                Price = product.AveragePrice ?? 0.0,
                // random stock for variety
                Qty = Random.Shared.Next(50, 200),
                Available = true,
                Barcode = product.Barcode
            };

            await _client.SkUs.CreateAsync(skuRequest, cancellationToken).ConfigureAwait(false);
            // Counted only after a successful create; conflicts are logged at debug level and not
            // counted.
            result.IncrementCreatedSkus();

            _logger?.LogDebug("SKU {SkuId} created successfully", skuId);
        }
        catch (OperationCanceledException)
        {
            // Rethrown without logging so cancellation reaches the WhenAll in CreateSkusAsync.
            throw;
        }
        catch (CalrezoApiException apiEx) when (apiEx.StatusCode == System.Net.HttpStatusCode.Conflict)
        {
            _logger?.LogDebug("SKU {SkuId} already exists", skuId);
        }
        catch (Exception ex)
        {
            // Recorded under a key that contains the SKU ID, so each failed pairing has its own
            // entry.
            result.RecordError($"CreateSku-{skuId}",
                $"Failed to create SKU: {ex.Message}",
                ex);
            _logger?.LogError(ex, "Failed to create SKU {SkuId}", skuId);
        }
    }

    #region Configuration Classes

    /// <summary>
    /// Configuration for product setup
    /// </summary>
    public sealed class ProductSetupConfiguration
    {
        /// <summary>
        /// Stored as a fraction, so 0.15 means fifteen percent; WithVatPercentage accepts 0 to 0.6
        /// inclusive.
        /// </summary>
        public double? VatPercentage { get; private set; } = 0.15; // standard 15% VAT by default
        public Func<string>? DefaultBarcodeGenerator { get; private set; }
        /// <summary>
        /// Null until set, in which case products get priority 0.5.
        /// </summary>
        public double? DefaultSitemapPriority { get; private set; }

        public ProductSetupConfiguration WithDefaultBarcode(Func<string> generator)
        {
            DefaultBarcodeGenerator = generator ?? throw new ArgumentNullException(nameof(generator));
            return this;
        }

        public ProductSetupConfiguration WithDefaultSitemapPriority(double priority)
        {
            // Inclusive bounds, so both 0 and 1 are accepted.
            if (priority is < 0 or > 1)
                throw new ArgumentOutOfRangeException(nameof(priority), "Priority must be between 0 and 1.");
            DefaultSitemapPriority = priority;
            return this;
        }

        public ProductSetupConfiguration WithVatPercentage(double percentage)
        {
            if (percentage is < 0 or > 0.6)
                throw new ArgumentOutOfRangeException(nameof(percentage), "VAT percentage must be between 0.0 and 0.6");
            VatPercentage = percentage;
            return this;
        }
    }

    /// <summary>
    /// Configuration for branch setup
    /// </summary>
    public sealed class BranchSetupConfiguration
    {
        /// <summary>
        /// All three stay null until set; null selects the fallbacks in CreateSampleBranchAsync.
        /// </summary>
        public WorkingHours? DefaultWorkingHours { get; private set; }
        public BranchStatus? DefaultStatus { get; private set; }
        public Location? Location { get; private set; }

        public BranchSetupConfiguration WithDefaultWorkingHours(Action<WorkingHoursBuilder> configure)
        {
            ArgumentNullException.ThrowIfNull(configure);
            // A fresh builder each call, so a later call replaces the earlier working hours
            // instead of merging.
            var builder = new WorkingHoursBuilder();
            configure(builder);
            DefaultWorkingHours = builder.Build();
            return this;
        }

        public BranchSetupConfiguration WithDefaultStatus(BranchStatus status)
        {
            DefaultStatus = status;
            return this;
        }

        public BranchSetupConfiguration WithLocation(double lat, double lon)
        {
            // Inclusive bounds, so the poles and the antimeridian are accepted.
            if (lat is < -90 or > 90) throw new ArgumentOutOfRangeException(nameof(lat), "Latitude must be between -90 and 90.");
            if (lon is < -180 or > 180) throw new ArgumentOutOfRangeException(nameof(lon), "Longitude must be between -180 and 180.");

            // One point shared by every sample branch, replacing the per-index offsets.
            Location = new Location { Lat = lat, Lon = lon };
            return this;
        }
    }

    #endregion
}
