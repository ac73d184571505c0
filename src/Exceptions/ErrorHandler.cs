/*
 * Runs an async operation through a circuit breaker and user-registered exception callbacks.
 * Settings live in shared fields behind one lock. The fluent configuration methods,
 * ApplyRetryPolicy and ExecuteWithHandlingAsync can therefore be called from several threads. On a
 * failure, ExecuteWithHandlingAsync counts it, offers the exception to matching callbacks in
 * registration order, then to the default callback if none reports it handled, logs it and
 * rethrows. Retry settings are not used here; ApplyRetryPolicy copies them onto a RetryPolicy
 * object.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using ObleNia.Configuration;
using ObleNia.Logging;

namespace ObleNia.Exceptions;

/// <summary>
/// Provides error handling and recovery strategies
/// </summary>
public sealed class ErrorHandler
{
    private readonly ICalrezoLogger _logger;
    private readonly object _gate = new();
    private readonly List<(Type ExceptionType, Func<Exception, Task<bool>> Handler)> _handlers = new();

    private Func<Exception, Task> _defaultHandler;
    private int? _maxRetries;
    private TimeSpan _retryDelay;
    /// <summary>
    /// Circuit breaker defaults are five consecutive failures and a one-minute cool-down, used even
    /// if WithCircuitBreaker is never called.
    /// </summary>
    private int _failureThreshold = 5;
    private TimeSpan _resetTimeout = TimeSpan.FromMinutes(1);
    private int _failures;
    private DateTime _lastFailure;

    public ErrorHandler(ICalrezoLogger logger = null)
    {
        _logger = logger;
    }

    /// <summary>
    /// Adds a custom exception handler
    /// </summary>
    public ErrorHandler OnException<TException>(Func<TException, Task<bool>> handler)
        where TException : Exception
    {
        ArgumentNullException.ThrowIfNull(handler);

        lock (_gate)
        {
            _handlers.Add((typeof(TException), error => handler((TException)error)));
        }

        return this;
    }

    /// <summary>
    /// Sets the handler for unhandled exceptions
    /// </summary>
    public ErrorHandler WithDefaultHandler(Func<Exception, Task> handler)
    {
        ArgumentNullException.ThrowIfNull(handler);

        lock (_gate)
        {
            _defaultHandler = handler;
        }

        return this;
    }

    /// <summary>
    /// Configures retry behavior
    /// </summary>
    public ErrorHandler WithRetryPolicy(int maxRetries, TimeSpan retryDelay)
    {
        if (maxRetries < 0)
            throw new ArgumentOutOfRangeException(nameof(maxRetries));

        if (retryDelay < TimeSpan.Zero)
            throw new ArgumentOutOfRangeException(nameof(retryDelay));

        lock (_gate)
        {
            _maxRetries = maxRetries;
            _retryDelay = retryDelay;
        }

        return this;
    }

    internal void ApplyRetryPolicy(RetryPolicy policy)
    {
        lock (_gate)
        {
            // If WithRetryPolicy was never called, the policy keeps its own values.
            if (_maxRetries is null)
                return;

            policy.MaxRetries = _maxRetries.Value;
            policy.InitialDelay = _retryDelay;
        }
    }

    /// <summary>
    /// Configures circuit breaker behavior
    /// </summary>
    public ErrorHandler WithCircuitBreaker(int failureThreshold = 5, TimeSpan resetTimeout = default)
    {
        if (failureThreshold <= 0)
            throw new ArgumentOutOfRangeException(nameof(failureThreshold));

        if (resetTimeout < TimeSpan.Zero)
            throw new ArgumentOutOfRangeException(nameof(resetTimeout));

        lock (_gate)
        {
            _failureThreshold = failureThreshold;
            // A zero timeout, including the default parameter value, means one minute.
            _resetTimeout = resetTimeout == TimeSpan.Zero
                ? TimeSpan.FromMinutes(1)
                : resetTimeout;
        }

        return this;
    }

    internal async Task<T> ExecuteWithHandlingAsync<T>(
        Func<Task<T>> operation,
        [CallerMemberName] string operationName = "")
    {
        ArgumentNullException.ThrowIfNull(operation);

        lock (_gate)
        {
            // The circuit is open while failures reach the threshold and the last failure is
            // recent. With threshold 5, a call 30 seconds after the fifth failure throws. A call
            // at 61 seconds runs; success resets the count, while failure raises it to 6 and
            // reopens the circuit.
            if (_failures >= _failureThreshold &&
                DateTime.UtcNow - _lastFailure < _resetTimeout)
            {
                throw new InvalidOperationException(
                    $"Circuit breaker is open for operation: {operationName}");
            }
        }

        try
        {
            var result = await operation().ConfigureAwait(false);

            lock (_gate)
            {
                _failures = 0;
            }

            return result;
        }
        catch (OperationCanceledException)
        {
            // Cancellation is rethrown without counting as a failure or reaching any callback.
            throw;
        }
        catch (Exception error)
        {
            (Type ExceptionType, Func<Exception, Task<bool>> Handler)[] handlers;
            Func<Exception, Task> fallback;

            lock (_gate)
            {
                _failures++;
                _lastFailure = DateTime.UtcNow;
                // Copies callbacks under the lock so user code runs outside it and later
                // registrations do not affect this loop.
                handlers = _handlers.ToArray();
                fallback = _defaultHandler;
            }

            bool handled = false;

            // The first callback that returns true stops the loop. A callback that throws is
            // logged, and later matching callbacks still run.
            foreach (var (exceptionType, handler) in handlers)
            {
                if (!exceptionType.IsInstanceOfType(error))
                    continue;

                try
                {
                    handled = await handler(error).ConfigureAwait(false);

                    if (handled)
                        break;
                }
                catch (Exception handlerError)
                {
                    _logger?.LogError(
                        handlerError,
                        $"Exception callback for {exceptionType.Name} failed");
                }
            }

            if (!handled && fallback is not null)
            {
                try
                {
                    await fallback(error).ConfigureAwait(false);
                }
                catch (Exception fallbackError)
                {
                    _logger?.LogError(fallbackError, "Default exception callback failed");
                }
            }

            _logger?.LogError(error, $"Operation {operationName} failed");

            // Rethrows the original exception even when a callback reported it handled.
            throw;
        }
    }
}
