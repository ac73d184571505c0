using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Represents the complete working schedule for a branch.
/// </summary>
public sealed class WorkingHours
{
    /// <summary>
    /// Gets or sets the monday of the week.
    /// </summary>
    [JsonPropertyName("monday")]
    public DaySchedule? Monday { get; init; }

    /// <summary>
    /// Gets or sets the tuesday of the week.
    /// </summary>
    [JsonPropertyName("tuesday")]
    public DaySchedule? Tuesday { get; init; }

    /// <summary>
    /// Gets or sets the wednesday of the week.
    /// </summary>
    [JsonPropertyName("wednesday")]
    public DaySchedule? Wednesday { get; init; }

    /// <summary>
    /// Gets or sets the thursday of the week.
    /// </summary>
    [JsonPropertyName("thursday")]
    public DaySchedule? Thursday { get; init; }

    /// <summary>
    /// Gets or sets the friday of the week.
    /// </summary>
    [JsonPropertyName("friday")]
    public DaySchedule? Friday { get; init; }

    /// <summary>
    /// Gets or sets the saturday of the week.
    /// </summary>
    [JsonPropertyName("saturday")]
    public DaySchedule? Saturday { get; init; }

    /// <summary>
    /// Gets or sets the sunday of the week.
    /// </summary>
    [JsonPropertyName("sunday")]
    public DaySchedule? Sunday { get; init; }

    /// <summary>
    /// Validates the working hours configuration.
    /// </summary>
    /// <returns>Validation results for any issues found.</returns>
    public IEnumerable<ValidationResult> Validate()
    {
        // The days array and the dayNames array must stay in the same order, because each error is
        // labelled by matching index.
        var days = new[] { Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday };
        var dayNames = new[]
        {
            nameof(Monday), nameof(Tuesday), nameof(Wednesday),
            nameof(Thursday), nameof(Friday), nameof(Saturday), nameof(Sunday)
        };

        for(var i = 0; i < days.Length; i++)
        {
            var day = days[i];
            // Days that are null or marked Closed are skipped, so an absent day never produces an
            // error.
            if(day is not { Closed: false })
            {
                continue;
            }

            // Periods are not considered here, so a day with only split shifts still needs
            // top-level open and close times. Open and close are not compared, so a close time
            // before the open time passes.
            if(string.IsNullOrWhiteSpace(day.Open) || string.IsNullOrWhiteSpace(day.Close))
            {
                yield return new ValidationResult(
                    $"{dayNames[i]} must have both open and close times if not closed",
                    [dayNames[i]]);
            }
        }
    }
}
