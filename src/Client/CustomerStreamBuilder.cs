using System.Runtime.CompilerServices;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

// ============================================================================
// CUSTOMER STREAM BUILDER - FOR PROCESSING LARGE CUSTOMER DATASETS
// ============================================================================

/// <summary>
/// Fluent builder for querying and processing streams of customers with filtering and transformation.
/// </summary>
/// <example>
/// <code>
/// // Stream, filter, and process customers
/// var result = await client.Customers.Stream()
///     .Where(c => c.Status == "active")
///     .Where(c => c.Type == "corporate")
///     .SearchFor("tech")
///     .Take(1000)
///     .Process(async (customer) => 
///     {
///         // Perform operation on each customer
///         Console.WriteLine($"Processing: {customer.Email}");
///         await SendWelcomeEmail(customer);
///     })
///     .WithConcurrency(10)
///     .ProcessAllAsync();
/// 
/// Console.WriteLine($"Processed: {result.SuccessCount} successful, {result.ErrorCount} errors");
/// </code>
/// </example>
public sealed class CustomerStreamBuilder
{
    private readonly ErrorHandler _errorHandler;
    private readonly List<Func<Customer, bool>> _filters = [];
    private readonly ICalrezoLogger? _logger;
    private readonly List<Func<Customer, Task>> _processors = [];
    private readonly ICustomerService _service;

    private string? _search;
    private string? _status;
    private int? _takeLimit;
    private string? _type;
    private int _maxConcurrentProcessors = 5;
    private TimeSpan _processTimeout = TimeSpan.FromSeconds(30);

    internal CustomerStreamBuilder(
        ICustomerService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
    {
        ArgumentNullException.ThrowIfNull(service);
        ArgumentNullException.ThrowIfNull(errorHandler);

        _service = service;
        _errorHandler = errorHandler;
        _logger = logger;
    }

    /// <summary>
    /// Filters customers based on a predicate.
    /// </summary>
    public CustomerStreamBuilder Where(Func<Customer, bool> predicate)
    {
        ArgumentNullException.ThrowIfNull(predicate);
        _filters.Add(predicate);
        return this;
    }

    /// <summary>
    /// Adds a processor to execute on each customer.
    /// </summary>
    public CustomerStreamBuilder Process(Func<Customer, Task> processor)
    {
        ArgumentNullException.ThrowIfNull(processor);
        _processors.Add(processor);
        return this;
    }

    /// <summary>
    /// Sets maximum number of concurrent processor executions.
    /// </summary>
    public CustomerStreamBuilder WithConcurrency(int maxConcurrent)
    {
        if (maxConcurrent < 1 || maxConcurrent > 100)
            throw new ArgumentOutOfRangeException(
                nameof(maxConcurrent), "Concurrency must be between 1 and 100");

        _maxConcurrentProcessors = maxConcurrent;
        return this;
    }

    /// <summary>
    /// Sets timeout for processing each customer.
    /// </summary>
    public CustomerStreamBuilder WithProcessingTimeout(TimeSpan timeout)
    {
        if (timeout <= TimeSpan.Zero)
            throw new ArgumentOutOfRangeException(nameof(timeout), "Timeout must be positive");

        _processTimeout = timeout;
        return this;
    }

    /// <summary>
    /// Limits the number of customers to process.
    /// </summary>
    public CustomerStreamBuilder Take(int count)
    {
        if (count < 1)
            throw new ArgumentOutOfRangeException(nameof(count), "Count must be at least 1");

        _takeLimit = count;
        return this;
    }

    /// <summary>
    /// Filters by search term.
    /// </summary>
    public CustomerStreamBuilder SearchFor(string? searchTerm)
    {
        _search = searchTerm;
        return this;
    }

    /// <summary>
    /// Filters by customer status
    /// </summary>
    public CustomerStreamBuilder WithStatus(string? status)
    {
        _status = status;
        return this;
    }

    /// <summary>
    /// Filters by customer type.
    /// </summary>
    public CustomerStreamBuilder OfType(string? type)
    {
        _type = type;
        return this;
    }

    /// <summary>
    /// Filter to only active customers.
    /// </summary>
    public CustomerStreamBuilder ActiveOnly()
    {
        return WithStatus("active");
    }

    /// <summary>
    /// Executes the stream and processes all customers.
    /// </summary>
    public async Task<StreamProcessingResult<Customer>> ProcessAllAsync(
        CancellationToken cancellationToken = default)
    {
        var result = new StreamProcessingResult<Customer>
        {
            StartedAt = DateTimeOffset.UtcNow
        };

        // Initial and maximum count are equal, so CurrentCount equals the limit only when nothing
        // is running.
        var semaphore = new SemaphoreSlim(_maxConcurrentProcessors, _maxConcurrentProcessors);
        var processedCount = 0;

        try
        {
            // Items arrive already filtered and capped by StreamAsync, so this loop sees at most
            // the take limit; the check below is a second guard on the same limit.
            await foreach (var customer in StreamAsync(cancellationToken))
            {
                // Check take limit
                if (_takeLimit.HasValue && processedCount >= _takeLimit.Value)
                    break;

                // Blocks the loop until a slot frees, so no more than the configured number of
                // items are in flight at once.
                await semaphore.WaitAsync(cancellationToken);

                // Fire-and-forget: the task is not awaited here; completion is detected by every
                // slot being released back to the semaphore.
                _ = ProcessItemAsync(customer, result, semaphore, cancellationToken);
                // Counts items dispatched, not items finished, so the take limit caps how many are
                // started.
                processedCount++;
            }

            // Wait for all processing to complete
            while (semaphore.CurrentCount < _maxConcurrentProcessors)
            {
                await Task.Delay(50, cancellationToken);
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation leaves the result with whatever successes and errors were recorded so
            // far; items still running may record after this returns.
            result.WasCancelled = true;
        }
        finally
        {
            result.CompletedAt = DateTimeOffset.UtcNow;
            result.ElapsedTime = result.CompletedAt.Value - result.StartedAt;
            // Disposed while dispatched items may still call Release if the loop was cancelled.
            semaphore.Dispose();
        }

        return result;
    }

    private async Task ProcessItemAsync(
        Customer customer,
        StreamProcessingResult<Customer> result,
        SemaphoreSlim semaphore,
        CancellationToken cancellationToken)
    {
        try
        {
            // The linked source combines the caller's token with the per-item timeout.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cts.CancelAfter(_processTimeout);

            // Processors run one after another for a customer; the first one that throws stops the
            // rest and the customer is recorded as an error.
            foreach (var processor in _processors)
            {
                await processor(customer).WaitAsync(cts.Token).ConfigureAwait(false);
            }

            // Record methods are called from several items at once, so the result type is relied
            // on to tolerate concurrent calls.
            result.RecordSuccess(customer);
        }
        catch (Exception ex)
        {
            result.RecordError(customer, ex);
            _logger?.LogError(ex, $"Error processing customer {customer.Id}");
        }
        finally
        {
            // Always releases, even on failure, so the wait loop in ProcessAllAsync can finish.
            semaphore.Release();
        }
    }

    private async IAsyncEnumerable<Customer> StreamAsync(
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // Server-side filters (search, status, type) narrow the query; the Where predicates run
        // locally afterwards.
        var request = new CustomerListRequest
        {
            Page = 1,
            Limit = 100,
            Search = _search,
            Status = _status,
            Type = _type
        };

        var yieldedCount = 0;

        await foreach (var customer in _service.ListAllAsync(request, cancellationToken))
        {
            // Apply filters
            if (!_filters.All(f =>
            {
                try
                {
                    return f(customer);
                }
                catch
                {
                    return false;
                }

            })) continue;

            yield return customer;

            yieldedCount++;
            // Stops paging as soon as the limit is met, e.g. Take(1000) with pages of 100 reads at
            // most ten pages if every item passes.
            if (_takeLimit.HasValue && yieldedCount >= _takeLimit.Value)
                yield break;
        }
    }
}
