using System.Net;

namespace ObleNia.Exceptions;

/// <summary>
/// Exception thrown when a requested resource is not found.
/// </summary>
public sealed class CalrezoNotFoundException : CalrezoApiException
{
    /// <summary>
    /// Null arguments only change the message text, e.g. (null, "7") gives "Resource with ID '7'
    /// not found"; the properties keep the nulls.
    /// </summary>
    public CalrezoNotFoundException(string resourceType, string resourceId)
        : base($"{resourceType ?? "Resource"} with ID '{resourceId ?? "unknown"}' not found",
            HttpStatusCode.NotFound)
    {
        ResourceType = resourceType;
        ResourceId = resourceId;
    }

    /// <summary>
    /// Leaves ResourceType and ResourceId null unless set by initializer.
    /// </summary>
    public CalrezoNotFoundException(string message)
        : base(message, HttpStatusCode.NotFound)
    {
    }

    /// <summary>
    /// The type of resource that was not found
    /// </summary>
    public string ResourceType { get; init; }

    /// <summary>
    /// The ID of the resource that was not found
    /// </summary>
    public string ResourceId { get; init; }
}
