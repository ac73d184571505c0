namespace ObleNia.Models;

/// <summary>
/// Represents the API health check response.
/// </summary>
public sealed class HealthResponse
{
    /// <summary>
    /// Health status; "healthy" when the API is available.
    /// </summary>
    public string Status { get; init; } = "";
}
