/*
 * Adapts CalrezoDateTimeConverter to DateTime? so that JSON null maps to and from a value with no
 * content. Every other token goes through the same string format and UTC rules.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ObleNia.Converters;

public sealed class CalrezoDateTimeNullableConverter : JsonConverter<DateTime?>
{
    /// <summary>
    /// A single shared instance serves every call, because the inner converter holds no per-call
    /// state.
    /// </summary>
    private static readonly CalrezoDateTimeConverter InnerConverter = new();

    public override DateTime? Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
        {
            return null;
        }

        // An empty JSON string still becomes DateTime.MinValue here, not null.
        return InnerConverter.Read(ref reader, typeof(DateTime), options);
    }

    public override void Write(
        Utf8JsonWriter writer,
        DateTime? value,
        JsonSerializerOptions options)
    {
        if (!value.HasValue)
        {
            writer.WriteNullValue();
            return;
        }

        InnerConverter.Write(writer, value.Value, options);
    }
}
