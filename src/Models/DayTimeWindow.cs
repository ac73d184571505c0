using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// A single shift (open–close) within a day; split days use <see cref="DaySchedule.Periods"/>.
/// </summary>
public sealed class DayTimeWindow
{
    /// <summary>
    /// Unlike DaySchedule, these times are not format-checked when they are set.
    /// </summary>
    [JsonPropertyName("open")]
    public string? Open { get; init; }

    [JsonPropertyName("close")]
    public string? Close { get; init; }
}
