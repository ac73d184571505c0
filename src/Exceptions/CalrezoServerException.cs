using System.Net;

namespace ObleNia.Exceptions;

/// <summary>
/// Exception thrown for server-side errors (5xx status codes).
/// </summary>
public sealed class CalrezoServerException : CalrezoApiException
{
    public CalrezoServerException(string message)
        : base(message, HttpStatusCode.InternalServerError)
    {
        ErrorType = ServerErrorType.InternalError;
    }

    public CalrezoServerException(string message, HttpStatusCode statusCode)
        : base(message, statusCode)
    {
        // Any status without its own case, including 500 and non-5xx codes, maps to InternalError.
        ErrorType = statusCode switch
        {
            HttpStatusCode.BadGateway => ServerErrorType.BadGateway,
            HttpStatusCode.ServiceUnavailable => ServerErrorType.ServiceUnavailable,
            HttpStatusCode.GatewayTimeout => ServerErrorType.GatewayTimeout,
            _ => ServerErrorType.InternalError
        };
    }

    /// <summary>
    /// Type of server error
    /// </summary>
    public ServerErrorType ErrorType { get; }

    /// <summary>
    /// Server error details (if provided by API)
    /// </summary>
    public string ServerDiagnostics { get; init; }

    /// <summary>
    /// Nested, so callers refer to it as CalrezoServerException.ServerErrorType.
    /// </summary>
    public enum ServerErrorType
    {
        InternalError,
        BadGateway,
        ServiceUnavailable,
        GatewayTimeout
    }
}
