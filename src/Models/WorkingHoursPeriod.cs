using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
///     Represents working hours period for a specific day and time window.
/// </summary>
public sealed class WorkingHoursPeriod
{
    /// <summary>
    /// These fields use PascalCase names, unlike the snake_case used by the other models.
    /// </summary>
    [JsonPropertyName("OpenHour")]
    public int OpenHour { get; init; }

    [JsonPropertyName("OpenMinute")]
    public int OpenMinute { get; init; }

    [JsonPropertyName("CloseHour")]
    public int CloseHour { get; init; }

    [JsonPropertyName("CloseMinute")]
    public int CloseMinute { get; init; }

    /// <summary>
    /// WeekDay is a free string and is not checked against day names.
    /// </summary>
    [JsonPropertyName("WeekDay")]
    public string WeekDay { get; init; } = string.Empty;
}
