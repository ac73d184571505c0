using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace ObleNia.Models;

/// <summary>
/// Represents working hours for a specific day of the week.
/// </summary>
public sealed partial class DaySchedule : IEquatable<DaySchedule>
{
    /// <summary>
    /// Gets the opening time for this day.
    /// </summary>
    [JsonPropertyName("open")]
    public string? Open
    {
        get => _open;
        // An empty string is turned into null before the format check, so "" is accepted and
        // stored as null. Whitespace such as " " is not turned into null and fails the regex with
        // ArgumentException.
        init
        {
            // Convert empty strings to null for more intuitive API
            if(string.IsNullOrEmpty(value))
            {
                value = null;
            }

            // Validate time format (HH:MM in 24-hour format)
            if(value != null && !TimeFormat.IsMatch(value))
            {
                throw new ArgumentException($"Invalid time format: {value}. Expected HH:MM", nameof(Open));
            }

            _open = value;
        }
    }

    /// <summary>
    /// Gets the closing time for this day.
    /// </summary>
    [JsonPropertyName("close")]
    public string? Close
    {
        get => _close;
        init
        {
            // Convert empty strings to null for more intuitive API
            if(string.IsNullOrEmpty(value))
            {
                value = null;
            }

            // Validate time format (HH:MM in 24-hour format)
            if(value != null && !TimeFormat.IsMatch(value))
            {
                throw new ArgumentException($"Invalid time format: {value}. Expected HH:MM", nameof(Close));
            }

            _close = value;
        }
    }

    /// <summary>
    /// Gets whether the restaurant is closed on this day.
    /// </summary>
    [JsonPropertyName("closed")]
    public bool Closed { get; init; }

    /// <summary>
    /// Split shifts, e.g. 12:00–16:00 and 18:00–23:00.
    /// </summary>
    [JsonPropertyName("periods")]
    public List<DayTimeWindow>? Periods { get; init; }

    private readonly string? _open;
    private readonly string? _close;
    /// <summary>
    /// The pattern accepts hours 0–23 with one or two digits and minutes 00–59. For example, "9:30"
    /// and "23:59" pass, while "24:00" and "9:5" fail.
    /// </summary>
    private static readonly Regex TimeFormat = MyRegex();

    /// <summary>
    /// Determines whether the specified object is equal to the current working days.
    /// </summary>
    public bool Equals(DaySchedule? other)
    {
        if(other is null)
        {
            return false;
        }

        if(ReferenceEquals(this, other))
        {
            return true;
        }

        // Equality and the hash ignore Periods, so two schedules with different split shifts
        // compare as equal.
        return Open == other.Open && Close == other.Close && Closed == other.Closed;
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return Equals(obj as DaySchedule);
    }

    /// <summary>
    /// Serves as the default hash function.
    /// </summary>
    /// <returns>A hash code for the current object.</returns>
    public override int GetHashCode()
    {
        return HashCode.Combine(Open, Close, Closed);
    }

    [GeneratedRegex(@"^([0-1]?[0-9]|2[0-3]):[0-5][0-9]$", RegexOptions.Compiled)]
    private static partial Regex MyRegex();
}
