/*
 * Collects product, branch and SKU create operations as deferred delegates and runs them one after
 * another when ExecuteAsync is called. Each configure callback runs at once, while the configured
 * builder's own ExecuteAsync runs only during the batch. Every operation gets its own timeout,
 * linked to the caller's token, and each outcome is recorded in a BatchResult. By default the
 * batch stops at the first failure; WithContinueOnError lets it keep going.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;

namespace ObleNia.Client;

/// <summary>
/// Builder for creating and executing batch operations.
/// </summary>
public sealed class BatchOperationBuilder
{
    /// <summary>
    /// Operations run in the order they were added.
    /// </summary>
    private readonly List<BatchOperation> _operations = new();
    private readonly BaseCalrezoClient _client;
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger? _logger;
    private bool _stopOnFirstError = true;
    /// <summary>
    /// This limit applies to each operation, not to the whole batch, so three operations at the
    /// five-minute default could take up to fifteen minutes.
    /// </summary>
    private TimeSpan _operationTimeout = TimeSpan.FromMinutes(5);

    internal BatchOperationBuilder(
        BaseCalrezoClient client,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        _logger = logger;
    }

    /// <summary>
    /// Configures whether to stop on the first error.
    /// </summary>
    /// <param name="continueOnError">If true, continues on error. Default is false.</param>
    public BatchOperationBuilder WithContinueOnError(bool continueOnError = true)
    {
        // The flag is inverted: WithContinueOnError() with no argument clears _stopOnFirstError,
        // and passing false turns stop-on-first-error back on.
        _stopOnFirstError = !continueOnError;
        return this;
    }

    /// <summary>
    /// Configures a maximum timeout for each operation.
    /// </summary>
    public BatchOperationBuilder WithTimeout(TimeSpan timeout)
    {
        // Zero and negative durations are rejected here rather than when the batch runs.
        if (timeout <= TimeSpan.Zero)
            throw new ArgumentOutOfRangeException(nameof(timeout), "Timeout must be a positive duration.");

        _operationTimeout = timeout;
        return this;
    }

    /// <summary>
    /// Creates a new product.
    /// </summary>
    public BatchOperationBuilder CreateProduct(Action<ProductCreateBuilder> configure)
    {
        var builder = new ProductCreateBuilder(
            _client.Products,
            _errorHandler,
            _logger);
        // Because configure runs now, an exception it throws leaves CreateProduct before anything
        // is queued.
        configure(builder);
        _operations.Add(new BatchOperation(
            BatchOperationType.CreateProduct,
            async ct => await builder.ExecuteAsync(ct)));
        return this;
    }

    /// <summary>
    /// Creates a new branch.
    /// </summary>
    public BatchOperationBuilder CreateBranch(Action<BranchCreateBuilder> configure)
    {
        // Only the branch builder gets a resilience policy, and each queued branch gets a new
        // DefaultResiliencePolicy.
        var builder = new BranchCreateBuilder(
            _client.Branches,
            _errorHandler,
            _logger,
            new DefaultResiliencePolicy());
        configure(builder);
        _operations.Add(new BatchOperation(
            BatchOperationType.CreateBranch,
            async ct => await builder.ExecuteAsync(ct)));
        return this;
    }

    /// <summary>
    /// Creates a new SKU.
    /// </summary>
    public BatchOperationBuilder CreateSku(Action<SkuCreateBuilder> configure)
    {
        var builder = new SkuCreateBuilder(
            _client.SkUs,
            _errorHandler,
            _logger);
        configure(builder);
        _operations.Add(new BatchOperation(
            BatchOperationType.CreateSku,
            async ct => await builder.ExecuteAsync(ct)));
        return this;
    }

    /// <summary>
    /// Executes all configured operations.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Result containing all operation results</returns>
    public async Task<BatchResult> ExecuteAsync(
        CancellationToken cancellationToken = default)
    {
        var result = new BatchResult
        {
            StartedAt = DateTimeOffset.UtcNow,
            StopOnFirstError = _stopOnFirstError
        };

        foreach (var operation in _operations)
        {
            // Checked before each operation, so a cancelled token stops the next one from starting
            // while earlier results stay recorded.
            if (cancellationToken.IsCancellationRequested)
            {
                result.WasCancelled = true;
                break;
            }

            // New sources are made on each pass, and `using var` disposes them when that pass
            // ends.
            using var timeoutCts = new CancellationTokenSource(_operationTimeout);
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
                cancellationToken, timeoutCts.Token);

            try
            {
                var opResult = await operation.Executor(linkedCts.Token).ConfigureAwait(false);
                result.RecordSuccess(operation.Type, opResult);
            }
            catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested)
            {
                // This catch is tested before the caller-cancellation one, so when both tokens
                // have fired the failure counts as a timeout. At the default, the message reads
                // "timed out after 00:05:00".
                var timeoutEx = new TimeoutException(
                    $"Operation {operation.Type} timed out after {_operationTimeout}");
                result.RecordError(operation.Type, timeoutEx);

                if (_stopOnFirstError)
                {
                    _logger?.LogError(timeoutEx,
                        "Batch operation stopped due to timeout at operation {OperationType}", operation.Type);
                    break;
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // Cancellation by the caller during an operation is not recorded as an error; the
                // loop ends and WasCancelled is set.
                result.WasCancelled = true;
                break;
            }
            catch (Exception ex)
            {
                // Any other exception lands here, including an OperationCanceledException when
                // neither token has fired.
                result.RecordError(operation.Type, ex);

                if (_stopOnFirstError)
                {
                    _logger?.LogError(ex, "Batch operation stopped on first error at operation {OperationType}",
                        operation.Type);
                    break;
                }
            }
        }

        result.CompletedAt = DateTimeOffset.UtcNow;
        // With continue-on-error, two successes and one failure still give Success false even
        // though all three ran.
        result.Success = result is { FailedOperations: 0, WasCancelled: false };

        return result;
    }
}
