using System.Net;

namespace ObleNia.Client;

/// <summary>
/// Parses error responses from the Calrezo API.
/// </summary>
internal interface IErrorParser
{
    /// <summary>
    /// Parses an error response from JSON content.
    /// </summary>
    /// <param name="errorContent">The JSON error response content.</param>
    /// <param name="statusCode">The HTTP status code of the response.</param>
    /// <param name="cancellationToken">A cancellation token.</param>
    /// <returns>An <see cref="ErrorInfo"/> instance populated with error details.</returns>
    Task<ErrorInfo> ParseErrorResponseAsync(string errorContent, HttpStatusCode statusCode, CancellationToken cancellationToken);
}
