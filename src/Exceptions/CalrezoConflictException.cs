using System.Collections.Generic;
using System.Net;

namespace ObleNia.Exceptions;

/// <summary>
/// Exception thrown when a conflict occurs with the current state of the resource.
/// </summary>
public sealed class CalrezoConflictException : CalrezoApiException
{
    /// <summary>
    /// The list is stored as given, not copied, so later changes by the caller show through; null
    /// stays null.
    /// </summary>
    public CalrezoConflictException(string message, List<ValidationError> validationErrors = null)
        : base(message, HttpStatusCode.Conflict)
    {
        ValidationErrors = validationErrors;
    }

    /// <summary>
    /// Validation errors that caused the conflict
    /// </summary>
    public List<ValidationError> ValidationErrors { get; init; }

    /// <summary>
    /// The type of conflict that occurred
    /// </summary>
    public string ConflictType { get; init; }
}
