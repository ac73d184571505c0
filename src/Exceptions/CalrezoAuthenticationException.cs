using System.Net;

namespace ObleNia.Exceptions;

/// <summary>
/// Exception thrown when authentication fails.
/// </summary>
public sealed class CalrezoAuthenticationException : CalrezoApiException
{
    /// <summary>
    /// Always carries 401, whatever message is given.
    /// </summary>
    public CalrezoAuthenticationException(string message)
        : base(message, HttpStatusCode.Unauthorized)
    {
    }

    /// <summary>
    /// Uses the same wording as the base class's 401 user message.
    /// </summary>
    public CalrezoAuthenticationException()
        : base("Authentication failed. Please check your credentials.", HttpStatusCode.Unauthorized)
    {
    }

    /// <summary>
    /// The authentication scheme that failed
    /// </summary>
    public string AuthScheme { get; init; }
}
