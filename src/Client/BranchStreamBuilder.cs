/*
 * Configures and runs a processing pipeline over all branches. The fluent setters store API
 * filters (search, status, active), client-side predicates, processors, a take limit, a
 * concurrency cap and a per-branch timeout. StreamAsync reads branches from the service, drops
 * those that fail a predicate and stops at the take limit. ProcessAllAsync starts one unawaited
 * task per yielded branch, gated by a semaphore; each task runs the processors in order and
 * records success or error in the shared result. The setters change fields that a running
 * ProcessAllAsync reads, so the builder should be fully configured before it starts.
 */
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;
using System.Runtime.CompilerServices;

namespace ObleNia.Client;

/// <summary>
/// Builder for streaming all branches through a processing pipeline, the branch counterpart of
/// <see cref="ProductStreamBuilder"/> and <see cref="CustomerStreamBuilder"/>.
/// </summary>
public sealed class BranchStreamBuilder
{
    private readonly ErrorHandler _errorHandler;
    private readonly List<Func<BranchResponse, bool>> _filters = [];
    private readonly ICalrezoLogger? _logger;
    private readonly List<Func<BranchResponse, Task>> _processors = [];
    private readonly IResiliencePolicy _resiliencePolicy;
    private readonly IBranchService _service;

    /// <summary>
    /// Null means no active filter is sent; ActiveOnly can only set it to true, so this builder
    /// cannot ask for inactive branches alone.
    /// </summary>
    private bool? _active;
    private string? _search;
    private BranchStatus? _status;
    private int? _takeLimit;
    /// <summary>
    /// By default five branches run at once, and each branch gets 30 seconds for all of its
    /// processors together.
    /// </summary>
    private int _maxConcurrentProcessors = 5;
    private TimeSpan _processTimeout = TimeSpan.FromSeconds(30);

    internal BranchStreamBuilder(
        IBranchService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger,
        IResiliencePolicy resiliencePolicy)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        _logger = logger;
        _resiliencePolicy = resiliencePolicy ?? throw new ArgumentNullException(nameof(resiliencePolicy));
    }

    /// <summary>
    /// Filters branches client-side; a predicate that throws counts as no match.
    /// </summary>
    public BranchStreamBuilder Where(Func<BranchResponse, bool> predicate)
    {
        ArgumentNullException.ThrowIfNull(predicate);
        _filters.Add(predicate);
        return this;
    }

    /// <summary>
    /// Adds a processor; processors run in order for each branch.
    /// </summary>
    public BranchStreamBuilder Process(Func<BranchResponse, Task> processor)
    {
        ArgumentNullException.ThrowIfNull(processor);
        _processors.Add(processor);
        return this;
    }

    /// <summary>
    /// Sets the maximum number of branches processed at once (1 to 100).
    /// </summary>
    public BranchStreamBuilder WithConcurrency(int maxConcurrent)
    {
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
    public BranchStreamBuilder WithProcessingTimeout(TimeSpan timeout)
    {
        if (timeout <= TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(timeout), "Timeout must be positive");
        }

        _processTimeout = timeout;
        return this;
    }

    /// <summary>
    /// Limits the number of branches to process.
    /// </summary>
    public BranchStreamBuilder Take(int count)
    {
        if (count < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(count), "Count must be at least 1");
        }

        _takeLimit = count;
        return this;
    }

    /// <summary>
    /// Sets the search term sent to the API.
    /// </summary>
    public BranchStreamBuilder SearchFor(string? searchTerm)
    {
        _search = searchTerm;
        return this;
    }

    /// <summary>
    /// Filters branches by status on the API.
    /// </summary>
    public BranchStreamBuilder WithStatus(BranchStatus? status)
    {
        _status = status;
        return this;
    }

    /// <summary>
    /// Filters to only active branches.
    /// </summary>
    public BranchStreamBuilder ActiveOnly()
    {
        _active = true;
        return this;
    }

    /// <summary>
    /// Processes all branches with concurrency control; cancellation is reported through
    /// WasCancelled.
    /// </summary>
    public async Task<StreamProcessingResult<BranchResponse>> ProcessAllAsync(
        CancellationToken cancellationToken = default)
    {
        var result = new StreamProcessingResult<BranchResponse>
        {
            StartedAt = DateTimeOffset.UtcNow
        };

        // The permit count equals the concurrency cap. Each branch takes a permit before its task
        // starts, and the task gives it back, so at most that many branches are processed at once.
        using var semaphore = new SemaphoreSlim(_maxConcurrentProcessors, _maxConcurrentProcessors);

        try
        {
            await foreach (var branch in StreamAsync(cancellationToken).ConfigureAwait(false))
            {
                // Waiting here also slows the stream: no further branch is pulled from the service
                // until a permit frees up.
                await semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
                // The task is not awaited. ProcessItemAsync catches processor exceptions itself,
                // so a failing branch is recorded and does not stop this loop.
                _ = ProcessItemAsync(branch, result, semaphore, cancellationToken);
            }

            // Drains the run: once the stream ends, this polls every 50 ms until all permits are
            // back. For example, with a cap of 5 and 2 tasks still running, CurrentCount is 3, so
            // the loop keeps waiting.
            while (semaphore.CurrentCount < _maxConcurrentProcessors)
            {
                await Task.Delay(50, cancellationToken).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation while streaming, waiting for a permit or draining lands here, and tasks
            // already started are not awaited. Any other exception, such as one from the branch
            // service, propagates after the finally block has set the times.
            result.WasCancelled = true;
        }
        finally
        {
            result.CompletedAt = DateTimeOffset.UtcNow;
            result.ElapsedTime = result.CompletedAt.Value - result.StartedAt;
        }

        return result;
    }

    private async Task ProcessItemAsync(
        BranchResponse branch,
        StreamProcessingResult<BranchResponse> result,
        SemaphoreSlim semaphore,
        CancellationToken cancellationToken)
    {
        try
        {
            // Linked to the caller's token and cancelled after the timeout. This single deadline
            // covers every processor of the branch together: with 30 s and three processors taking
            // 12 s each, the third one is cut off.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cts.CancelAfter(_processTimeout);

            foreach (var processor in _processors)
            {
                // WaitAsync only stops the waiting. It throws a cancellation exception when the
                // token fires, but the processor's own task keeps running, because the processor
                // is never given the token.
                await processor(branch).WaitAsync(cts.Token).ConfigureAwait(false);
            }

            // Reached only when every processor finished in time. With no processors added, each
            // branch counts as a success straight away.
            result.RecordSuccess(branch);
        }
        catch (Exception ex)
        {
            // Timeouts and caller cancellation also land here, so they are recorded as errors for
            // this branch rather than setting WasCancelled.
            result.RecordError(branch, ex);
            _logger?.LogError(ex, $"Error processing branch {branch.IvId}");
        }
        finally
        {
            // Released in finally so the permit always returns. Without it, the drain loop in
            // ProcessAllAsync would wait forever.
            semaphore.Release();
        }
    }

    private async IAsyncEnumerable<BranchResponse> StreamAsync(
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // Starts at page 1 with 50 per page. Search, status and active come from the setters and
        // are passed on as they are, null included.
        var request = new BranchListRequest
        {
            Page = 1,
            Limit = 50,
            Search = _search,
            Status = _status,
            Active = _active
        };

        var yieldedCount = 0;
        await foreach (var branch in _service.ListAllAsync(request, cancellationToken))
        {
            // A branch passes only if every predicate returns true. When no predicates were added,
            // All on the empty list is true, so every branch passes.
            if (!_filters.All(f =>
            {
                try { return f(branch); }
                catch { return false; }
            }))
            {
                continue;
            }

            yield return branch;

            // The count goes up only for branches that passed the filters. Take(3) therefore stops
            // after the third branch that passes, however many were skipped. yield break ends this
            // enumeration, so no more branches are pulled from the service.
            if (_takeLimit.HasValue && ++yieldedCount >= _takeLimit.Value)
            {
                yield break;
            }
        }
    }
}
