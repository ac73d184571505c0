/*
 * Models field-level validation failures and a 400 Bad Request exception that holds them. The
 * exception keeps a flat list and a dictionary grouping the same errors by field name. Every
 * constructor and the ValidationErrors initializer build both, and the read methods only query
 * them. Errors can be reported four ways: the summary text, a per-field dictionary of joined
 * messages, and a detailed message that splits them by severity. A nested builder collects errors,
 * a message and a request id before creating the exception in one step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace ObleNia.Exceptions;

/// <summary>
/// Represents a validation error for a specific field or property.
/// </summary>
public sealed class ValidationError : IEquatable<ValidationError>
{
    public string Field { get; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string Code { get; }
    public object AttemptedValue { get; set; }
    public ValidationSeverity Severity { get; set; } = ValidationSeverity.Error;

    public ValidationError(string field, string message, string code = null)
    {
        Field = field ?? throw new ArgumentNullException(nameof(field));
        Message = message ?? throw new ArgumentNullException(nameof(message));
        Code = code;
    }

    /// <summary>
    /// Leaves Field and Message as empty strings, Code null and Severity at Error until properties
    /// are set.
    /// </summary>
    public ValidationError()
    {
    }

    /// <summary>
    /// Equality and the hash use only Field and Code. Two errors on "Email" with code null but
    /// different messages or severities therefore count as equal.
    /// </summary>
    public bool Equals(ValidationError other)
    {
        if (other == null) return false;
        if (ReferenceEquals(this, other)) return true;

        return Field == other.Field &&
               Code == other.Code;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ValidationError);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Field, Code);
    }

    public override string ToString()
    {
        return $"{Field}: {Message}";
    }
}

/// <summary>
/// Exception thrown when validation fails.
/// </summary>
public sealed class CalrezoValidationException : CalrezoApiException
{
    /// <summary>
    /// Both collections hold the same error objects; _errorsByField exists so field lookups need no
    /// scan of the list.
    /// </summary>
    private readonly List<ValidationError> _validationErrors;
    private readonly Dictionary<string, List<ValidationError>> _errorsByField;

    /// <summary>
    /// All validation errors
    /// </summary>
    public IReadOnlyList<ValidationError> ValidationErrors
    {
        get => _validationErrors.AsReadOnly();
        // An initializer runs after the constructor, so it replaces whatever the constructor
        // built. A null value becomes an empty list.
        init
        {
            // Setting this through an initializer replaces the list and regroups it by field.
            _validationErrors = value?.ToList() ?? new List<ValidationError>();
            _errorsByField = _validationErrors.GroupBy(e => e.Field).ToDictionary(g => g.Key, g => g.ToList());
        }
    }

    /// <summary>
    /// Validation errors grouped by field
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyList<ValidationError>> ErrorsByField =>
        _errorsByField.ToDictionary(
            kvp => kvp.Key,
            kvp => kvp.Value.AsReadOnly() as IReadOnlyList<ValidationError>);

    /// <summary>
    /// Number of validation errors
    /// </summary>
    public int ErrorCount => _validationErrors.Count;

    /// <summary>
    /// Check if there are any validation errors
    /// </summary>
    public bool HasErrors => ErrorCount > 0;

    /// <summary>
    /// Check if there are critical errors
    /// </summary>
    public bool HasCriticalErrors => _validationErrors.Any(e => e.Severity == ValidationSeverity.Critical);

    public CalrezoValidationException(string message, List<ValidationError> validationErrors = null)
        : base(message, HttpStatusCode.BadRequest)
    {
        // The caller's list is kept as given, and the grouping is computed once here from its
        // contents at this moment.
        _validationErrors = validationErrors ?? new List<ValidationError>();
        _errorsByField = _validationErrors
            .GroupBy(e => e.Field)
            .ToDictionary(g => g.Key, g => g.ToList());
    }


    // Constructor with dictionary of errors
    public CalrezoValidationException(string message, Dictionary<string, object> errors)
        : base(message, HttpStatusCode.BadRequest)
    {
        _validationErrors = new List<ValidationError>();
        _errorsByField = new Dictionary<string, List<ValidationError>>();

        // A null map gives an exception with no errors. Each entry becomes one error; a null value
        // gets the message "Validation failed".
        if (errors != null)
            foreach (var (field, error) in errors)
            {
                var validationError = new ValidationError(field, error?.ToString() ?? "Validation failed");
                _validationErrors.Add(validationError);

                if (!_errorsByField.ContainsKey(field))
                    _errorsByField[field] = new List<ValidationError>();

                _errorsByField[field].Add(validationError);
            }
    }

    // Constructor from collection of ValidationErrors
    public CalrezoValidationException(List<ValidationError> validationErrors)
        : this(validationErrors.Count > 0
                ? $"Validation failed with {validationErrors.Count} error(s)"
                : "Validation failed",
            validationErrors)
    {
    }

    /// <summary>
    /// Gets errors for a specific field
    /// </summary>
    public IReadOnlyList<ValidationError> GetFieldErrors(string fieldName)
    {
        // A null, empty or whitespace name returns an empty list rather than throwing. Other names
        // are matched exactly, with case.
        if (string.IsNullOrWhiteSpace(fieldName))
            return Array.Empty<ValidationError>();

        return _errorsByField.TryGetValue(fieldName, out var errors)
            ? errors.AsReadOnly()
            : Array.Empty<ValidationError>();
    }

    /// <summary>
    /// Checks if a field has validation errors
    /// </summary>
    public bool HasFieldError(string fieldName)
    {
        return !string.IsNullOrWhiteSpace(fieldName) && _errorsByField.ContainsKey(fieldName);
    }

    /// <summary>
    /// Gets all field names that have errors
    /// </summary>
    public IEnumerable<string> GetErrorFields()
    {
        return _errorsByField.Keys;
    }

    /// <summary>
    /// Gets a formatted summary of all validation errors
    /// </summary>
    public string GetErrorSummary(bool includeSeverity = false)
    {
        // With no errors the summary is just the exception message, with no heading.
        if (_validationErrors.Count == 0) return Message;

        var sb = new StringBuilder(Message);
        sb.AppendLine();
        sb.AppendLine("Validation errors:");

        // Sorts by field name, then by severity value from highest to lowest. The list itself
        // keeps its original order.
        foreach (var error in _validationErrors.OrderBy(e => e.Field).ThenByDescending(e => e.Severity))
        {
            if (includeSeverity)
                sb.AppendLine($"  - [{error.Severity}] {error.Field}: {error.Message}");
            else
                sb.AppendLine($"  - {error.Field}: {error.Message}");

            if (!string.IsNullOrEmpty(error.Code)) sb.AppendLine($"    Code: {error.Code}");
        }

        return sb.ToString();
    }

    /// <summary>
    /// Gets validation errors as a dictionary
    /// </summary>
    public Dictionary<string, object> ToDictionary()
    {
        // Joins each field's messages with "; ". For example, "Email" with "Required" and "Invalid
        // format" gives "Required; Invalid format".
        return _errorsByField.ToDictionary(
            kvp => kvp.Key,
            kvp => (object)string.Join("; ", kvp.Value.Select(e => e.Message)));
    }

    public override string ToString()
    {
        return GetErrorSummary(true);
    }

    protected override string GetDetailedMessage()
    {
        var sb = new StringBuilder(base.GetDetailedMessage());

        if (_validationErrors.Count > 0)
        {
            sb.AppendLine("Validation Error Details:");

            // Lists Critical, then Error, then Warning entries, each under its own heading only
            // when that group is non-empty. Errors with any other severity value are not listed
            // here.
            var criticalErrors = _validationErrors.Where(e => e.Severity == ValidationSeverity.Critical)
                .ToList();
            if (criticalErrors.Count > 0)
            {
                sb.AppendLine("  Critical Errors:");
                foreach (var error in criticalErrors) sb.AppendLine($"    - {error.Field}: {error.Message}");
            }

            var errors = _validationErrors.Where(e => e.Severity == ValidationSeverity.Error).ToList();
            if (errors.Count > 0)
            {
                sb.AppendLine("  Errors:");
                foreach (var error in errors) sb.AppendLine($"    - {error.Field}: {error.Message}");
            }

            var warnings = _validationErrors.Where(e => e.Severity == ValidationSeverity.Warning)
                .ToList();
            if (warnings.Count > 0)
            {
                sb.AppendLine("  Warnings:");
                foreach (var error in warnings) sb.AppendLine($"    - {error.Field}: {error.Message}");
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Creates a new validation exception from a collection of errors
    /// </summary>
    public static CalrezoValidationException FromErrors(IEnumerable<ValidationError> errors)
    {
        return new CalrezoValidationException(errors.ToList());
    }

    /// <summary>
    /// Creates a validation exception from field errors
    /// </summary>
    public static CalrezoValidationException FromFieldErrors(params (string field, string message)[] fieldErrors)
    {
        // With no pairs the message is "Validation failed". Otherwise the list constructor sets a
        // message such as "Validation failed with 2 error(s)".
        if (fieldErrors.Length == 0)
            return new CalrezoValidationException("Validation failed");

        var errors = fieldErrors.Select(fe => new ValidationError(fe.field, fe.message)).ToList();
        return new CalrezoValidationException(errors);
    }

    /// <summary>
    /// Creates a builder for constructing validation exceptions
    /// </summary>
    public static Builder CreateBuilder()
    {
        return new Builder();
    }

    /// <summary>
    /// Builder for creating validation exceptions
    /// </summary>
    public sealed class Builder
    {
        /// <summary>
        /// Holds state between chained calls; the message defaults to "Validation failed" if
        /// WithMessage is never called.
        /// </summary>
        private readonly List<ValidationError> _errors = new();
        private string _message = "Validation failed";
        private string _requestId;

        public Builder WithMessage(string message)
        {
            _message = message;
            return this;
        }

        public Builder WithRequestId(string requestId)
        {
            _requestId = requestId;
            return this;
        }

        public Builder WithError(string field, string message, string code = null,
            ValidationSeverity severity = ValidationSeverity.Error)
        {
            _errors.Add(new ValidationError(field, message, code) { Severity = severity });
            return this;
        }

        public Builder WithError(ValidationError error)
        {
            _errors.Add(error ?? throw new ArgumentNullException(nameof(error)));
            return this;
        }

        public Builder WithErrors(IEnumerable<ValidationError> errors)
        {
            _errors.AddRange(errors ?? throw new ArgumentNullException(nameof(errors)));
            return this;
        }

        public CalrezoValidationException Build()
        {
            // The request id is copied only when it is non-empty, so an empty string leaves the
            // exception's default untouched.
            var exception = new CalrezoValidationException(_message, _errors);
            if (!string.IsNullOrEmpty(_requestId))
                exception.RequestId = _requestId;
            return exception;
        }
    }
}
