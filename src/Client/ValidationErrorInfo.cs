using ObleNia.Exceptions;

namespace ObleNia.Client;

/// <summary>
/// Represents a detailed validation error from the API
/// </summary>
internal class ValidationErrorInfo
{
    /// <summary>
    /// The field or property name that has the validation error
    /// </summary>
    public string Field { get; init; } = string.Empty;

    /// <summary>
    /// The human-readable error message
    /// </summary>
    public string Message { get; init; } = string.Empty;

    /// <summary>
    /// Specific error code for programmatic handling
    /// </summary>
    public string? Code { get; init; }

    /// <summary>
    /// The value that was attempted (for debugging)
    /// </summary>
    public object? AttemptedValue { get; set; }

    /// <summary>
    /// Severity of the validation error
    /// </summary>
    public ValidationSeverity Severity { get; set; } = ValidationSeverity.Error;
}
