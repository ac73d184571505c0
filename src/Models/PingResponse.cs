namespace ObleNia.Models;

/// <summary>
/// Response model for org-scoped API key validation endpoint.
/// </summary>
public sealed class PingResponse
{
    /// <summary>
    /// Both fields are required, so a response that lacks either one fails to deserialize.
    /// </summary>
    public required string Message { get; init; }
    public required string Timestamp { get; init; }
}
