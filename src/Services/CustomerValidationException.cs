namespace ObleNia.Services;

/// <summary>
/// Exception thrown when customer validation fails
/// </summary>
public sealed class CustomerValidationException : Exception
{
    /// <summary>
    /// List of validation error messages
    /// </summary>
    public IReadOnlyList<string> Errors { get; }

    /// <summary>
    /// Initializes a new instance of CustomerValidationException
    /// </summary>
    /// <param name="message">The exception message</param>
    /// <param name="errors">List of validation errors</param>
    public CustomerValidationException(string message, IEnumerable<string>? errors = null) : base(message)
    {
        // A copy is stored so later changes to the caller's sequence do not show here; null
        // becomes an empty list, so Errors is never null.
        Errors = errors?.ToList() ?? [];
    }

    /// <summary>
    /// Initializes a new instance of CustomerValidationException
    /// </summary>
    /// <param name="message">The exception message</param>
    public CustomerValidationException(string message) : base(message)
    {
        // A call with only a message binds here rather than to the overload with an optional
        // parameter; Errors is still empty, not null.
        Errors = Array.Empty<string>();
    }
}
