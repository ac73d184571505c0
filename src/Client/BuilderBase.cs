using ObleNia.Exceptions;
using ObleNia.Logging;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ObleNia.Client;

/// <summary>
/// Base class for all operation builders with common validation and execution patterns
/// </summary>
/// <typeparam name="TBuilder">The concrete builder type</typeparam>
/// <typeparam name="TResult">The result type of the operation</typeparam>
public abstract class BuilderBase<TBuilder, TResult> where TBuilder : BuilderBase<TBuilder, TResult>
{
    private readonly ErrorHandler _errorHandler;
    protected readonly ICalrezoLogger? Logger;
    private readonly List<Func<Task>> _validations = [];

    protected BuilderBase(ErrorHandler errorHandler, ICalrezoLogger? logger)
    {
        // A null handler fails at construction instead of at the first run.
        _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        Logger = logger;
    }

    /// <summary>
    /// Adds a validation to be executed before the operation
    /// </summary>
    /// <param name="validation">Validation function that returns true if valid</param>
    /// <param name="errorMessage">Error message if validation fails</param>
    /// <returns>The builder instance for method chaining</returns>
    public TBuilder Validate(Func<Task<bool>> validation, string errorMessage)
    {
        // The check is wrapped, not run here, so it is only awaited when ExecuteAsync is called
        // and again on every later call.
        _validations.Add(async () =>
        {
            if (!await validation().ConfigureAwait(false))
            {
                throw new CalrezoValidationException(errorMessage);
            }
        });
        // Casting to TBuilder lets chained calls keep the concrete builder type; the constraint on
        // TBuilder makes this cast valid for derived builders.
        return (TBuilder)this;
    }

    /// <summary>
    /// Accepts a metadata entry; the value is not stored
    /// </summary>
    /// <param name="key">Metadata key</param>
    /// <param name="value">Metadata value</param>
    /// <returns>The builder instance for method chaining</returns>
    public TBuilder WithMetadata(string key, object value)
    {
        return (TBuilder)this;
    }

    /// <summary>
    /// Executes the operation with error handling and validation
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>The operation result</returns>
    public async Task<TResult> ExecuteAsync(CancellationToken cancellationToken = default)
    {
        // Started before the checks, so the elapsed time in the logs includes validation as well
        // as the operation.
        var stopwatch = Stopwatch.StartNew();
        // A fresh identifier per run ties the start, success and failure log lines of one
        // execution together.
        var operationId = Guid.NewGuid();

        try
        {
            Logger?.LogDebug("Starting operation {OperationType} with ID {OperationId}",
                GetType().Name, operationId);

            // Execute all validations
            foreach (var validation in _validations)
            {
                // Checks run one at a time in the order they were added, and the first failing one
                // throws, so later checks and the operation never run.
                await validation().ConfigureAwait(false);
            }

            // Execute the operation with error handling
            var result = await _errorHandler.ExecuteWithHandlingAsync(
                async () => await ExecuteInternalAsync(cancellationToken).ConfigureAwait(false),
                "ExecuteAsync").ConfigureAwait(false);

            Logger?.LogDebug($"Operation {GetType().Name} completed successfully in {stopwatch.ElapsedMilliseconds}ms (ID: {operationId})");

            return result;
        }
        catch (Exception)
        {
            Logger?.LogError($"Operation {GetType().Name} failed after {stopwatch.ElapsedMilliseconds}ms (ID: {operationId})");
            // A bare throw keeps the original exception and stack trace; failed checks surface as
            // CalrezoValidationException, not wrapped by the error handler.
            throw;
        }
    }

    /// <summary>
    /// Override this method to implement the actual operation logic
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>The operation result</returns>
    protected abstract Task<TResult> ExecuteInternalAsync(CancellationToken cancellationToken);
}
