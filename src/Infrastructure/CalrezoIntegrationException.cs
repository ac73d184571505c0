using System.Net;
using ObleNia.Exceptions;

namespace ObleNia.Infrastructure;

/// <summary>
/// A failed call of the API-key services, with the server's error code, details and suggestions
/// when its error body gave them. The status code is 0 when none was given.
/// </summary>
public sealed class CalrezoIntegrationException : CalrezoApiException
{
    public CalrezoIntegrationException(
        string message,
        string? errorCode = null,
        Dictionary<string, object>? details = null,
        List<string>? suggestions = null,
        int? statusCode = null)
        : base(message, (HttpStatusCode)(statusCode ?? 0))
    {
        ErrorCode = errorCode!;
        Details = details!;
        Suggestions = suggestions;
    }

    public List<string>? Suggestions { get; }
}
