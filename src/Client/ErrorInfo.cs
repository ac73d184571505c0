using System.Net;
using ObleNia.Exceptions;

namespace ObleNia.Client;

/// <summary>
/// Represents detailed error information from Calrezo API responses
/// </summary>
internal class ErrorInfo
{
    /// <summary>
    /// The HTTP status code of the error response
    /// </summary>
    public HttpStatusCode StatusCode { get; set; }

    /// <summary>
    /// The main error message
    /// </summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// Request ID for tracking and support purposes
    /// </summary>
    public string? RequestId { get; set; }

    /// <summary>
    /// Collection of validation errors from the response
    /// </summary>
    public List<ValidationErrorInfo> ValidationErrors { get; } = [];

    /// <summary>
    /// Application-specific error code
    /// </summary>
    public string? ErrorCode { get; set; }

    /// <summary>
    /// Type of resource that caused the error (e.g., "subscriber", "profile")
    /// </summary>
    public string? ResourceType { get; set; }

    /// <summary>
    /// ID of the resource that caused the error
    /// </summary>
    public string? ResourceId { get; set; }

    /// <summary>
    /// Required permission that was missing (for authorization errors)
    /// </summary>
    public string? RequiredPermission { get; set; }

    /// <summary>
    /// Type of conflict (e.g., "duplicate_email")
    /// </summary>
    public string? ConflictType { get; set; }

    /// <summary>
    /// Server diagnostics for troubleshooting
    /// </summary>
    public string? ServerDiagnostics { get; set; }

    /// <summary>
    /// Remaining rate limit requests
    /// </summary>
    public int? RemainingRequests { get; set; }

    /// <summary>
    /// Additional error details from the response
    /// </summary>
    public Dictionary<string, object>? Details { get; set; }
}
