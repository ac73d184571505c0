/*
 * Carries an API failure's HTTP status, optional request id, error code and extra details, and
 * turns them into text. GetUserFriendlyMessage maps the status to a fixed sentence for end users.
 * GetDetailedMessage appends the status, code and details to whatever the base exception produces,
 * and subclasses extend it further.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace ObleNia.Exceptions;

/// <summary>
/// Represents an API error response with detailed information
/// </summary>
public class CalrezoApiException : CalrezoException
{
    public CalrezoApiException(string message, HttpStatusCode statusCode, string requestId = null)
        : base(message)
    {
        StatusCode = statusCode;
        RequestId = requestId;
    }

    public CalrezoApiException(string message, HttpStatusCode statusCode, Exception innerException)
        : base(message, innerException)
    {
        StatusCode = statusCode;
    }

    /// <summary>
    /// HTTP status code returned by the API
    /// </summary>
    public HttpStatusCode StatusCode { get; }

    /// <summary>
    /// Error code from the API (if provided)
    /// </summary>
    public string ErrorCode { get; init; }

    /// <summary>
    /// Additional error details
    /// </summary>
    public Dictionary<string, object> Details { get; init; }

    public virtual string GetUserFriendlyMessage()
    {
        // Only the listed statuses get their own sentence; any other, such as 502 BadGateway,
        // falls to the generic text.
        return StatusCode switch
        {
            HttpStatusCode.BadRequest => "The request was invalid. Please check your input and try again.",
            HttpStatusCode.Unauthorized => "Authentication failed. Please check your credentials.",
            HttpStatusCode.Forbidden => "You don't have permission to perform this action.",
            HttpStatusCode.NotFound => "The requested resource was not found.",
            HttpStatusCode.Conflict => "The request conflicts with the current state of the resource.",
            HttpStatusCode.TooManyRequests => "Too many requests. Please try again later.",
            HttpStatusCode.InternalServerError => "An internal server error occurred. Please try again later.",
            HttpStatusCode.ServiceUnavailable =>
                "The service is temporarily unavailable. Please try again later.",
            _ => "An error occurred while processing your request."
        };
    }

    protected override string GetDetailedMessage()
    {
        // Starts from the base text and adds lines, so a 404 yields "Status Code: NotFound (404)".
        var sb = new StringBuilder(base.GetDetailedMessage());
        sb.AppendLine($"Status Code: {StatusCode} ({(int)StatusCode})");

        if (!string.IsNullOrEmpty(ErrorCode))
            sb.AppendLine($"Error Code: {ErrorCode}");

        // A null Details makes the comparison false, so null and empty maps both skip this
        // section.
        if (Details?.Count > 0)
        {
            sb.AppendLine("Additional Details:");
            foreach (var (key, value) in Details) sb.AppendLine($"  {key}: {value}");
        }

        return sb.ToString();
    }
}
