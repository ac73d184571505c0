using System.Net;

namespace ObleNia.Exceptions;

/// <summary>
/// Exception thrown when authorization fails.
/// </summary>
public sealed class CalrezoAuthorizationException : CalrezoApiException
{
    /// <summary>
    /// Always carries 403, whatever message is given.
    /// </summary>
    public CalrezoAuthorizationException(string message)
        : base(message, HttpStatusCode.Forbidden)
    {
    }

    public CalrezoAuthorizationException()
        : base("You do not have permission to perform this action.", HttpStatusCode.Forbidden)
    {
    }

    /// <summary>
    /// The permission that was required
    /// </summary>
    public string RequiredPermission { get; init; }
}
