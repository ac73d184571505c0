namespace ObleNia.Models;

/// <summary>
/// Represents an error body returned by the API.
/// </summary>
public sealed class ErrorResponse
{
    public string Message { get; init; } = "";

    public string? ErrorCode { get; init; }

    public Dictionary<string, object>? Details { get; init; }

    public List<string>? Suggestions { get; init; }
}
