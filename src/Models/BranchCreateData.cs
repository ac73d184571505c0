using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Data passed when creating a branch.
/// </summary>
public sealed class BranchCreateData
{
    /// <summary>
    /// Both identifiers start as empty strings rather than null when the JSON omits them.
    /// </summary>
    [JsonPropertyName("id")]
    public string Id { get; init; } = string.Empty;

    [JsonPropertyName("iv_id")]
    public string IvId { get; init; } = string.Empty;
}
