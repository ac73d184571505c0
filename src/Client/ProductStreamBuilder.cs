using ObleNia.Exceptions;
using ObleNia.Models;
using ObleNia.Services;
using ObleNia.Logging;
using System.Runtime.CompilerServices;

namespace ObleNia.Client;

/// <summary>
/// Builder for creating production-ready product streams with configurable processing pipelines.
/// Supports filtering, concurrent processing, and error handling.
/// </summary>
public sealed class ProductStreamBuilder
{
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger? _logger;
    private readonly IProductService _service;
    private readonly List<Func<ProductResponse, bool>> _filters = new();
    private readonly int _limit = 50;
    private readonly int _page = 1;
    private readonly List<Func<ProductResponse, Task>> _processors = new();
    private string? _brandId;
    private string? _categoryId;
    private bool? _enabled;
    private bool? _isFastMoving;
    private bool? _isQuickCommerce;
    private bool? _isRefrigerated;
    private int _maxConcurrentProcessors = 5;
    private TimeSpan _processTimeout = TimeSpan.FromSeconds(30);
    private string? _search;
    private int? _takeLimit;

    internal ProductStreamBuilder(
        IProductService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
    {
        // The service and error handler are required; the logger may be null, and logging is then
        // skipped.
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        _logger = logger;
    }

    /// <summary>
    /// Adds a filter to exclude products that don't match the predicate.
    /// Runs client-side against each product — use sparingly for non-sargable conditions;
    /// prefer the typed builder methods (<see cref="SearchFor"/>, <see cref="InCategory"/>,
    /// <see cref="FromBrand"/>, <see cref="EnabledOnly"/>, <see cref="FastMovingOnly"/>,
    /// <see cref="QuickCommerceOnly"/>, <see cref="RefrigeratedOnly"/>) so the filter is pushed to the API.
    /// </summary>
    /// <remarks>If the predicate throws, the exception is caught and treated as "no match".</remarks>
    public ProductStreamBuilder Where(Func<ProductResponse, bool> predicate)
    {
        ArgumentNullException.ThrowIfNull(predicate);
        _filters.Add(predicate);
        return this;
    }

    /// <summary>
    /// Adds a processor function to handle each product.
    /// Processors run in order for each product; several products are processed concurrently.
    /// </summary>
    public ProductStreamBuilder Process(Func<ProductResponse, Task> processor)
    {
        ArgumentNullException.ThrowIfNull(processor);
        _processors.Add(processor);
        return this;
    }

    /// <summary>
    /// Sets the maximum number of concurrent processors.
    /// </summary>
    public ProductStreamBuilder WithConcurrency(int maxConcurrent)
    {
        // The bounds are inclusive: 1 and 100 are both accepted.
        if (maxConcurrent < 1 || maxConcurrent > 100)
        {
            throw new ArgumentOutOfRangeException(nameof(maxConcurrent), "Concurrency must be between 1 and 100");
        }

        _maxConcurrentProcessors = maxConcurrent;
        return this;
    }

    /// <summary>
    /// Sets a timeout for individual processor executions.
    /// </summary>
    public ProductStreamBuilder WithProcessingTimeout(TimeSpan timeout)
    {
        // Zero is rejected along with negative values.
        if (timeout <= TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(timeout), "Timeout must be positive");
        }

        _processTimeout = timeout;
        return this;
    }

    /// <summary>
    /// Limits the number of products to process.
    /// </summary>
    public ProductStreamBuilder Take(int count)
    {
        if (count < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(count), "Count must be at least 1");
        }

        _takeLimit = count;
        return this;
    }

    /// <summary>
    /// Sets search term filter for the stream.
    /// </summary>
    public ProductStreamBuilder SearchFor(string searchTerm)
    {
        // Each call replaces the previous term; repeated calls do not combine.
        _search = searchTerm;
        return this;
    }

    /// <summary>
    /// Filters products by category.
    /// </summary>
    public ProductStreamBuilder InCategory(string categoryId)
    {
        _categoryId = categoryId;
        return this;
    }

    /// <summary>
    /// Filters products by brand.
    /// </summary>
    public ProductStreamBuilder FromBrand(string brandId)
    {
        _brandId = brandId;
        return this;
    }

    /// <summary>
    /// Filters to only enabled products.
    /// </summary>
    public ProductStreamBuilder EnabledOnly()
    {
        // The flag methods only ever set true. A flag left unset stays null in the request.
        _enabled = true;
        return this;
    }

    /// <summary>
    /// Filters to only fast-moving products.
    /// </summary>
    public ProductStreamBuilder FastMovingOnly()
    {
        _isFastMoving = true;
        return this;
    }

    /// <summary>
    /// Filters to only quick-commerce products.
    /// </summary>
    public ProductStreamBuilder QuickCommerceOnly()
    {
        _isQuickCommerce = true;
        return this;
    }

    /// <summary>
    /// Filters to only refrigerated products.
    /// </summary>
    public ProductStreamBuilder RefrigeratedOnly()
    {
        _isRefrigerated = true;
        return this;
    }

    /// <summary>
    /// Processes all products with error handling and concurrency control.
    /// </summary>
    public async Task<StreamProcessingResult<ProductResponse>> ProcessAllAsync(
        CancellationToken cancellationToken = default)
    {
        var result = new StreamProcessingResult<ProductResponse>
        {
            StartedAt = DateTimeOffset.UtcNow
        };

        // Initial and maximum counts are both the configured concurrency, so the completion check
        // below can compare against _maxConcurrentProcessors.
        using var semaphore = new SemaphoreSlim(_maxConcurrentProcessors, _maxConcurrentProcessors);

        try
        {
            var processedCount = 0;

            await foreach (var product in StreamAsync(cancellationToken).ConfigureAwait(false))
            {
                // processedCount counts products handed to processors, not finished ones.
                if (_takeLimit.HasValue && processedCount >= _takeLimit.Value)
                {
                    break;
                }

                // Waiting before each dispatch keeps at most _maxConcurrentProcessors items in
                // flight; the permit is returned in ProcessItemAsync's finally block. If
                // cancellation fires here, the catch below sets WasCancelled.
                await semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);

#pragma warning disable CS4014
                // This task is not awaited. Its completion is observed only through the semaphore
                // count, and it catches its own exceptions, so none escape from it.
                ProcessItemAsync(product, result, semaphore, cancellationToken);
#pragma warning restore CS4014

                processedCount++;
            }

            // Wait for all processors to complete — bound to caller cancellation so this
            // loop will exit promptly when the user cancels.
            while (semaphore.CurrentCount < _maxConcurrentProcessors)
            {
                await Task.Delay(50, cancellationToken).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation is reported through WasCancelled rather than rethrown,
            // so the caller doesn't need a try/catch just to handle it gracefully.
            result.WasCancelled = true;
        }
        finally
        {
            result.CompletedAt = DateTimeOffset.UtcNow;
            // This runs in finally so timing is filled in even when the run is cancelled.
            result.ElapsedTime = result.CompletedAt.Value - result.StartedAt;
        }

        return result;
    }

    private async Task ProcessItemAsync(
        ProductResponse product,
        StreamProcessingResult<ProductResponse> result,
        SemaphoreSlim semaphore,
        CancellationToken cancellationToken)
    {
        try
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cts.CancelAfter(_processTimeout);

            // Processors run one after another for a product. The first one to throw skips the
            // rest, and the product counts as an error.
            foreach (var processor in _processors)
            {
                await processor(product).WaitAsync(cts.Token).ConfigureAwait(false);
            }

            // A product is recorded as a success only after every processor has completed.
            result.RecordSuccess(product);
        }
        catch (Exception ex)
        {
            // Any exception, including OperationCanceledException, is counted as an item error,
            // not as stream cancellation.
            result.RecordError(product, ex);
            _logger?.LogError(ex, $"Error processing product {product.IvId}");
        }
        finally
        {
            semaphore.Release();
        }
    }

    private async IAsyncEnumerable<ProductResponse> StreamAsync(
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // Page and Limit come from the fixed fields, which nothing in this builder changes.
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

        var emittedCount = 0;
        await foreach (var product in _service.ListAllAsync(request, cancellationToken))
        {
            // Apply filters — each predicate is wrapped so a throwing filter is treated
            // as "doesn't match" rather than aborting the entire stream.
            var passes = _filters.All(f =>
            {
                // All stops at the first predicate that returns false, so later filters are not
                // called for that product. With no filters, every product passes.
                try { return f(product); }
                catch { return false; }
            });

            // Emit the item if it passes; otherwise skip to next item.
            if (passes)
            {
                yield return product;
                // Count toward the take limit when the consumer pulls the next item.
            }
            else
            {
                continue;
            }

            // Only emitted items are counted. With Take(3), the third yield is followed, when the
            // consumer asks for more, by emittedCount reaching 3 and a break, so no further
            // products are pulled from the service.
            if (_takeLimit.HasValue && ++emittedCount >= _takeLimit.Value)
            {
                break;
            }
        }
    }
}

/// <summary>
/// Represents the result of stream processing with error tracking.
/// </summary>
public sealed class StreamProcessingResult<T>
{
    /// <summary>
    /// Items finish concurrently, so the counters and the Errors list are only changed under this
    /// lock.
    /// </summary>
    private readonly object _sync = new();

    public DateTimeOffset StartedAt { get; set; }
    public DateTimeOffset? CompletedAt { get; set; }
    public TimeSpan ElapsedTime { get; set; }
    public int SuccessCount { get; set; }
    public int ErrorCount { get; set; }
    public List<ProcessingError<T>> Errors { get; set; } = new();
    public bool WasCancelled { get; set; }

    public int TotalProcessed => SuccessCount + ErrorCount;
    public bool AllSuccessful => ErrorCount == 0;
    public bool HasErrors => ErrorCount > 0;

    public void RecordSuccess(T item)
    {
        lock (_sync)
        {
            SuccessCount++;
        }
    }

    public void RecordError(T item, Exception error)
    {
        lock (_sync)
        {
            ErrorCount++;
            // Errors are appended in completion order, which can differ from stream order.
            Errors.Add(new ProcessingError<T> { Item = item, Error = error });
        }
    }
}

/// <summary>
/// Represents an error that occurred during stream processing.
/// </summary>
public class ProcessingError<T>
{
    public T Item { get; set; } = default!;
    public Exception Error { get; set; } = null!;
}
