using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace ObleNia.Exceptions;

/// <summary>
/// Extension methods for working with Calrezo exceptions
/// </summary>
public static class CalrezoExceptionExtensions
{
    /// <summary>
    /// Checks if an exception is transient and the operation should be retried
    /// </summary>
    public static bool IsTransient(this Exception exception)
    {
        // Order matters: the specific subtypes must be matched before the general
        // CalrezoApiException patterns.
        return exception switch
        {
            CalrezoServerException => true, // 5xx errors are generally transient
            CalrezoRateLimitException => true, // Rate limit errors are transient
            CalrezoApiException { StatusCode: HttpStatusCode.RequestTimeout } => true,
            CalrezoApiException { StatusCode: HttpStatusCode.GatewayTimeout } => true,
            HttpRequestException => true, // Network-level errors
            TaskCanceledException { CancellationToken.IsCancellationRequested: false } => true, // Timeout
            _ => false
        };
    }

    /// <summary>
    /// Gets the recommended retry delay for a transient exception
    /// </summary>
    public static TimeSpan? GetRetryDelay(this Exception exception, int attemptNumber = 1)
    {
        // Rate limits use the server-given wait; server errors double each attempt without a cap,
        // e.g. attempt 4 gives 8 s.
        return exception switch
        {
            CalrezoRateLimitException rateLimitEx => rateLimitEx.RetryAfter,
            CalrezoServerException => TimeSpan.FromSeconds(Math.Pow(2, attemptNumber - 1)), // Exponential backoff
            _ => exception.IsTransient()
                ? TimeSpan.FromSeconds(Math.Min(Math.Pow(2, attemptNumber - 1), 30)) // Max 30 seconds
                : null
        };
    }

    /// <summary>
    /// Gets all validation errors from an exception (including inner exceptions)
    /// </summary>
    public static IEnumerable<ValidationError> GetAllValidationErrors(this Exception exception)
    {
        // Walks the whole InnerException chain, so errors from nested exceptions are appended
        // after the outer ones.
        var errors = new List<ValidationError>();
        var current = exception;

        while (current != null)
        {
            if (current is CalrezoValidationException validationEx)
                errors.AddRange(validationEx.ValidationErrors);
            else if (current is CalrezoConflictException conflictEx && conflictEx.ValidationErrors != null)
                errors.AddRange(conflictEx.ValidationErrors);

            current = current.InnerException;
        }

        return errors;
    }

    /// <summary>
    /// Converts an exception to a user-friendly message
    /// </summary>
    public static string ToUserFriendlyMessage(this Exception exception, bool includeDetails = false)
    {
        // The validation case must precede the general API case, since validation exceptions are
        // API exceptions too.
        return exception switch
        {
            CalrezoValidationException validationEx => includeDetails
                ? validationEx.GetErrorSummary()
                : "Please check your input and try again.",

            CalrezoApiException apiEx => apiEx.GetUserFriendlyMessage(),

            CalrezoInitializationException =>
                "Unable to connect to the service. Please try again later.",

            CalrezoSerializationException =>
                "Unable to process the data format. Please contact support.",

            _ => "An unexpected error occurred. Please try again later."
        };
    }
}
