namespace ObleNia.Models;

/// <summary>
/// Details of a single validation error in a ValidationFailureResponse.
/// </summary>
public sealed class ValidationErrorDetail
{
    /// <summary>The field name that failed validation.</summary>
    public required string Field { get; init; }

    /// <summary>The validation error message.</summary>
    public required string Message { get; init; }

    /// <summary>Optional error code for programmatic handling.</summary>
    public string? Code { get; init; }
}
