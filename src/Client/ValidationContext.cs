using ObleNia.Exceptions;

namespace ObleNia.Client;

/// <summary>
///     Internal validation context used by builders to collect and report input errors.
/// </summary>
internal sealed class ValidationContext
{
    private readonly List<ValidationError> _errors = [];

    /// <summary>
    ///     Validates a field using the provided predicate and records an error if validation fails.
    /// </summary>
    /// <typeparam name="T">Type of the value being validated (e.g., string, int).</typeparam>
    /// <param name="fieldName">Name of the field being validated.</param>
    /// <param name="value">Value of the field to validate.</param>
    /// <param name="validator">Predicate used to validate the value.</param>
    /// <param name="errorMessage">Error message to record if validation fails.</param>
    public void ValidateField<T>(string fieldName, T value, Func<T, bool> validator, string errorMessage)
    {
        // Errors accumulate; nothing is thrown until ThrowIfInvalid, so all failing fields are
        // reported together.
        if (!validator(value)) _errors.Add(new ValidationError(fieldName, errorMessage));
    }

    /// <summary>
    ///     Throws a <see cref="CalrezoValidationException" /> if any validation errors have been recorded.
    /// </summary>
    public void ThrowIfInvalid()
    {
        // Errors are grouped by field name so a field that fails several rules reports all of
        // its messages under one key.
        if (_errors.Count > 0)
            throw new CalrezoValidationException("Validation failed", _errors
                .GroupBy(e => e.FieldName)
                .ToDictionary(g => g.Key, g => (object)string.Join("; ", g.Select(e => e.Message))));
    }

    /// <summary>
    ///     Represents a validation error for a specific field.
    /// </summary>
    private sealed record ValidationError(string FieldName, string Message);
}
