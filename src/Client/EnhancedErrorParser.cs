/*
 * Turns the body and status code of a failed API response into an ErrorInfo.
 * ParseErrorResponseAsync starts from a status-based message and parses the body as JSON. When the
 * root is an object, it runs ExtractErrorMessage, ExtractValidationErrors and
 * ExtractErrorMetadata, and then BuildComprehensiveErrorMessage folds the code, validation errors
 * and request ID into the final message, so that step must come last. A body that is empty, not
 * JSON or not an object keeps the status message, with the raw text appended in the last two
 * cases. The result is complete on return, so the task is made with Task.FromResult.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using ObleNia.Logging;

namespace ObleNia.Client;

/// <summary>
/// Enhanced error parser that provides comprehensive error information from Calrezo API responses
/// </summary>
internal sealed class EnhancedErrorParser : IErrorParser
{
    private readonly ICalrezoLogger? _logger;
    private readonly JsonSerializerOptions _jsonOptions;

    public EnhancedErrorParser(JsonSerializerOptions jsonOptions, ICalrezoLogger? logger)
    {
        _logger = logger;
        _jsonOptions = jsonOptions;
    }

    /// <summary>
    /// Parses API error response content and extracts comprehensive error information
    /// </summary>
    /// <param name="errorContent">The raw error response content from the API</param>
    /// <param name="statusCode">The HTTP status code of the response</param>
    /// <param name="cancellationToken">Cancellation token - unused for error parsing since all content is already loaded</param>
    /// <returns>A task that resolves to detailed error information</returns>
    public Task<ErrorInfo> ParseErrorResponseAsync(string errorContent, HttpStatusCode statusCode, CancellationToken cancellationToken)
    {
        // Example: a 404 starts as "API request failed with status NotFound (404)", and this text
        // remains the message when no error, message, detail or title string is found.
        var errorInfo = new ErrorInfo
        {
            StatusCode = statusCode,
            Message = $"API request failed with status {statusCode} ({(int)statusCode})"
        };

        // A null or whitespace-only body returns the status message alone and is never parsed.
        if (string.IsNullOrWhiteSpace(errorContent))
        {
            return Task.FromResult(errorInfo);
        }

        try
        {
            // The using disposes the document, and its elements are only usable while it lives, so
            // every value kept is turned into a string before this block ends.
            using var doc = JsonDocument.Parse(errorContent);
            var root = doc.RootElement;

            // Handle case where the error response is not an object
            if (root.ValueKind != JsonValueKind.Object)
            {
                // A JSON array, string or number body is shown verbatim after the status message,
                // e.g. "... (400): [\"bad\"]".
                errorInfo.Message += ": " + errorContent;
                return Task.FromResult(errorInfo);
            }

            // Extract main error message
            ExtractErrorMessage(root, errorInfo);

            // Extract validation errors (comprehensive support for all Calrezo API formats)
            ExtractValidationErrors(root, errorInfo);

            // Extract additional error metadata
            ExtractErrorMetadata(root, errorInfo);

            // Build a comprehensive error message
            errorInfo.Message = BuildComprehensiveErrorMessage(errorInfo);
        }
        catch (JsonException ex)
        {
            // Malformed JSON is not rethrown: a warning is logged and the raw body is appended, so
            // the caller still gets an ErrorInfo.
            _logger?.LogWarning("Failed to parse error response as JSON: {Error}", ex.Message);
            errorInfo.Message += ": " + errorContent;
        }

        return Task.FromResult(errorInfo);
    }

    /// <summary>
    /// Picks the first non-empty string among error, message, detail and title, in that order. For
    /// example, {"error":"","message":"Bad id"} yields "Bad id" because TryGetString rejects empty
    /// strings. If none match, the status message stays.
    /// </summary>
    private static void ExtractErrorMessage(JsonElement root, ErrorInfo errorInfo)
    {
        // Try multiple possible error message locations
        if (TryGetString(root, "error", out var error))
        {
            errorInfo.Message = error;
        }
        else if (TryGetString(root, "message", out var message))
        {
            errorInfo.Message = message;
        }
        else if (TryGetString(root, "detail", out var detail))
        {
            errorInfo.Message = detail;
        }
        else if (TryGetString(root, "title", out var title))
        {
            errorInfo.Message = title;
        }
    }

    /// <summary>
    /// The three formats are checked independently, so a body carrying both details and errors adds
    /// entries from each to the same list, with no de-duplication.
    /// </summary>
    private void ExtractValidationErrors(JsonElement root, ErrorInfo errorInfo)
    {
        // Handle different validation error formats
        
        // Calrezo API format: {"details": {"field": "error message"}} or {"details": [{"field": "name", "message": "..."}]}
        if (root.TryGetProperty("details", out var details))
        {
            ParseDetailsProperty(details, errorInfo);
        }
        
        // Standard ASP.NET Core validation format: {"errors": {"field": ["message1", "message2"]}}
        if (root.TryGetProperty("errors", out var errors))
        {
            ParseErrorsProperty(errors, errorInfo);
        }
        
        // Alternative format: {"violations": [{"field": "name", "message": "..."}]}
        if (root.TryGetProperty("violations", out var violations))
        {
            ParseViolationsProperty(violations, errorInfo);
        }
    }

    private void ParseDetailsProperty(JsonElement details, ErrorInfo errorInfo)
    {
        // Only object and array shapes are read; a string or number under details adds nothing.
        switch (details.ValueKind)
        {
            case JsonValueKind.Object:
                // Format: {"details": {"field": "error message"}}
                foreach (var property in details.EnumerateObject())
                {
                    // ToString gives a string value's text but raw JSON for anything else, so a
                    // nested object becomes its JSON text as the message.
                    errorInfo.ValidationErrors.Add(new ValidationErrorInfo
                    {
                        Field = property.Name,
                        Message = property.Value.ToString(),
                        Code = null
                    });
                }
                break;

            case JsonValueKind.Array:
                // Format: {"details": [{"field": "name", "message": "error", "code": "VALUE_TOO_LONG"}]}
                foreach (var item in details.EnumerateArray().Where(item => item.ValueKind == JsonValueKind.Object))
                {
                    // Non-object items were filtered out above. A missing field becomes Unknown, a
                    // missing message falls back to the item's whole JSON text, and a missing code
                    // stays null.
                    var field = TryGetString(item, "field", out var fieldValue) ? fieldValue : "Unknown";
                    var message = TryGetString(item, "message", out var messageValue) ? messageValue : item.ToString();
                    var code = TryGetString(item, "code", out var codeValue) ? codeValue : null;

                    errorInfo.ValidationErrors.Add(new ValidationErrorInfo
                    {
                        Field = field,
                        Message = message,
                        Code = code
                    });
                }
                break;
        }
    }

    private static void ParseErrorsProperty(JsonElement errors, ErrorInfo errorInfo)
    {
        // Only an object keyed by field name is read; any other shape adds nothing.
        if (errors.ValueKind != JsonValueKind.Object)
            return;

        foreach (var property in errors.EnumerateObject())
        {
            // Each string in the array becomes its own entry, so {"name":["required","too long"]}
            // yields two entries with Field name; non-string array items are dropped.
            if (property.Value.ValueKind == JsonValueKind.Array)
            {
                foreach (var message in property.Value.EnumerateArray().Where(msg => msg.ValueKind == JsonValueKind.String))
                {
                    errorInfo.ValidationErrors.Add(new ValidationErrorInfo
                    {
                        Field = property.Name,
                        Message = message.GetString() ?? "Unknown error"
                    });
                }
            }
            else
            {
                // A non-array value, such as a single string, becomes one entry holding its text.
                errorInfo.ValidationErrors.Add(new ValidationErrorInfo
                {
                    Field = property.Name,
                    Message = property.Value.ToString()
                });
            }
        }
    }

    private static void ParseViolationsProperty(JsonElement violations, ErrorInfo errorInfo)
    {
        if (violations.ValueKind != JsonValueKind.Array)
            return;

        foreach (var item in violations.EnumerateArray())
        {
            // Items that are not objects still add an entry, because TryGetString fails on them
            // and the defaults Unknown and Validation failed are used. Field falls back to
            // property, and message falls back to description.
            var field = TryGetString(item, "field", out var fieldValue) ? fieldValue : TryGetString(item, "property", out var propValue) ? propValue : "Unknown";
            var message = TryGetString(item, "message", out var messageValue) ? messageValue : TryGetString(item, "description", out var descValue) ? descValue : "Validation failed";

            errorInfo.ValidationErrors.Add(new ValidationErrorInfo
            {
                Field = field,
                Message = message
            });
        }
    }

    /// <summary>
    /// Each group uses short-circuit ||, so the first key holding a non-empty string wins and the
    /// shared out variable keeps that value; e.g. request_id beats requestId, which beats trace_id.
    /// </summary>
    private static void ExtractErrorMetadata(JsonElement root, ErrorInfo errorInfo)
    {
        // Extract error ID or request ID for debugging
        if (TryGetString(root, "request_id", out var requestId) ||
            TryGetString(root, "requestId", out requestId) ||
            TryGetString(root, "trace_id", out requestId))
        {
            errorInfo.RequestId = requestId;
        }

        // Extract error code
        if (TryGetString(root, "code", out var code) ||
            TryGetString(root, "error_code", out code))
        {
            // code is preferred over error_code; this value also feeds the "(Code: ...)" suffix in
            // BuildComprehensiveErrorMessage.
            errorInfo.ErrorCode = code;
        }

        // Extract additional context information
        if (TryGetString(root, "resource_type", out var resourceType))
        {
            errorInfo.ResourceType = resourceType;
        }

        if (TryGetString(root, "resource_id", out var resourceId))
        {
            errorInfo.ResourceId = resourceId;
        }

        // Extract server diagnostics for troubleshooting
        if (TryGetString(root, "server_diagnostics", out var diagnostics) ||
            TryGetString(root, "diagnostics", out diagnostics))
        {
            errorInfo.ServerDiagnostics = diagnostics;
        }

        // Extract any additional details
        if (root.TryGetProperty("meta", out var meta) && meta.ValueKind == JsonValueKind.Object)
        {
            // Details is replaced only when meta is an object. Each value is stored as its text,
            // raw JSON for non-strings, and a repeated key keeps the last value.
            errorInfo.Details = [];
            foreach (var property in meta.EnumerateObject())
            {
                errorInfo.Details[property.Name] = property.Value.ToString();
            }
        }
    }

    /// <summary>
    /// Example: Message "Invalid input", ErrorCode V1, one error name/required and RequestId r1
    /// give "Invalid input (Code: V1)", then "Validation errors:", "  - name: required" and
    /// "Request ID: r1" each on its own line.
    /// </summary>
    private static string BuildComprehensiveErrorMessage(ErrorInfo errorInfo)
    {
        var messageBuilder = new StringBuilder(errorInfo.Message);

        // Add error code if available
        if (!string.IsNullOrEmpty(errorInfo.ErrorCode))
        {
            messageBuilder.Append($" (Code: {errorInfo.ErrorCode})");
        }

        // Add validation errors if present
        if (errorInfo.ValidationErrors.Count > 0)
        {
            // This ends the summary line so the heading and list start on a new line.
            messageBuilder.AppendLine();
            messageBuilder.AppendLine("Validation errors:");
            foreach (var validationError in errorInfo.ValidationErrors)
            {
                messageBuilder.AppendLine($"  - {validationError.Field}: {validationError.Message}");
            }
        }

        // Add request ID for support purposes
        if (!string.IsNullOrEmpty(errorInfo.RequestId))
        {
            messageBuilder.AppendLine($"Request ID: {errorInfo.RequestId}");
        }

        return messageBuilder.ToString();
    }

    /// <summary>
    /// Returns true only for an object element whose property holds a non-empty JSON string. A
    /// number such as "code": 42, a null or an empty string all return false and leave value empty.
    /// </summary>
    private static bool TryGetString(JsonElement element, string propertyName, out string value)
    {
        value = string.Empty;

        if (element.ValueKind == JsonValueKind.Object &&
            element.TryGetProperty(propertyName, out var property) &&
            property.ValueKind == JsonValueKind.String)
        {
            value = property.GetString() ?? string.Empty;
            return !string.IsNullOrEmpty(value);
        }

        return false;
    }
}
