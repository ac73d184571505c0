namespace ObleNia.Exceptions;

/// <summary>
/// Defines the severity level of validation errors.
/// </summary>
public enum ValidationSeverity
{
    /// <summary>
    /// Informational message, not an error.
    /// </summary>
    Info,

    /// <summary>
    /// Warning, operation might succeed but with caveats.
    /// </summary>
    Warning,

    /// <summary>
    /// Error, operation failed but could potentially be retried with fixes.
    /// </summary>
    Error,

    /// <summary>
    /// Critical error, operation failed and should not be retried.
    /// </summary>
    Critical,
}
