/*
 * Converts DateTime to and from JSON strings in the fixed pattern "yyyy-MM-dd HH:mm:ss.fffK" and
 * normalizes values to UTC in both directions. Read accepts only string tokens and turns an empty
 * string into DateTime.MinValue. When the exact pattern fails, Read falls back to a general
 * invariant-culture parse. Write mirrors the empty-string rule by emitting an empty string for
 * DateTime.MinValue.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ObleNia.Converters;

public sealed class CalrezoDateTimeConverter : JsonConverter<DateTime>
{
    /// <summary>
    /// The K specifier writes "Z" for a Utc-kind value, which is the only kind Write formats, and
    /// accepts a zone offset when reading.
    /// </summary>
    private const string GoDateTimeFormat = "yyyy-MM-dd HH:mm:ss.fffK";
    private static readonly CultureInfo InvariantCulture = CultureInfo.InvariantCulture;

    public override DateTime Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.String)
        {
            throw new JsonException($"Expected string for DateTime, got {reader.TokenType}");
        }

        var dateString = reader.GetString();
        if (string.IsNullOrEmpty(dateString))
        {
            return DateTime.MinValue;
        }

        // AssumeUniversal treats a string with no zone as UTC, and AdjustToUniversal converts an
        // offset-bearing string to UTC, so the result has Utc kind either way.
        if (DateTime.TryParseExact(
            dateString,
            GoDateTimeFormat,
            InvariantCulture,
            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
            out var result))
        {
            return result;
        }

        // If this general parse also fails, it throws FormatException, which escapes the
        // converter.
        return DateTime.Parse(
            dateString,
            InvariantCulture,
            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
    }

    public override void Write(
        Utf8JsonWriter writer,
        DateTime value,
        JsonSerializerOptions options)
    {
        // This is the counterpart of the empty-string branch in Read, so DateTime.MinValue
        // round-trips as "".
        if (value == DateTime.MinValue)
        {
            writer.WriteStringValue(string.Empty);
            return;
        }

        // ToUniversalTime treats Local and Unspecified values as local time before shifting them
        // to UTC.
        var utcValue = value.Kind == DateTimeKind.Utc ? value : value.ToUniversalTime();
        writer.WriteStringValue(utcValue.ToString(GoDateTimeFormat, InvariantCulture));
    }
}
