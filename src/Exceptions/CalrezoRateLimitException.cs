using System;
using System.Net;

namespace ObleNia.Exceptions;

/// <summary>
/// Exception thrown when API rate limits are exceeded
/// </summary>
public sealed class CalrezoRateLimitException : CalrezoApiException
{
    /// <summary>
    /// RetryAfter can only be set here, since the property has no init accessor.
    /// </summary>
    public CalrezoRateLimitException(string message, TimeSpan retryAfter)
        : base(message, HttpStatusCode.TooManyRequests)
    {
        RetryAfter = retryAfter;
    }

    [Obsolete("Use the TimeSpan overload for better type safety.")]
    public CalrezoRateLimitException(string message, int retryAfterSeconds, int? remainingRequests = null)
        : base(message, HttpStatusCode.TooManyRequests)
    {
        // The seconds value is not range checked; a negative count gives a negative RetryAfter.
        RetryAfter = TimeSpan.FromSeconds(retryAfterSeconds);
        RemainingRequests = remainingRequests;
    }

    /// <summary>
    /// Time to wait before retrying
    /// </summary>
    public TimeSpan RetryAfter { get; }

    /// <summary>
    /// Number of requests remaining in the current window (if provided by API)
    /// </summary>
    public int? RemainingRequests { get; init; }

    /// <summary>
    /// When the rate limit resets
    /// </summary>
    public DateTime ResetsAt => DateTime.UtcNow.Add(RetryAfter);

    /// <summary>
    /// Rounds to whole seconds, e.g. 1.6 s shows as "2 seconds".
    /// </summary>
    public override string GetUserFriendlyMessage()
    {
        return $"Rate limit exceeded. Please wait {RetryAfter.TotalSeconds:F0} seconds before retrying.";
    }
}
