using System.Text.Json;

namespace ObleNia.Serialization;

internal static class JsonElementCoercion
{
    /// <summary>
    /// When the body is not a JSON array or object, returns a small object so callers that expect
    /// a <see cref="JsonElement"/> root can still parse.
    /// </summary>
    public static bool TryWrapNonJson(string content, string? mediaType, out JsonElement wrapped)
    {
        // Only leading whitespace is skipped to find the first character; the wrapped text keeps
        // the untrimmed content.
        var trimmed = content.AsSpan().TrimStart();
        if (trimmed.IsEmpty)
        {
            wrapped = default;
            return false;
        }

        // Bodies that look like arrays or objects are left for the JSON parser, even if they turn
        // out malformed.
        if (trimmed[0] is '[' or '{')
        {
            wrapped = default;
            return false;
        }

        wrapped = WrapText(content, mediaType, null);
        return true;
    }

    public static JsonElement WrapText(string content, string? mediaType, string? parseError)
    {
        var dict = new Dictionary<string, string>
        {
            ["content_type"] = string.IsNullOrWhiteSpace(mediaType) ? "text/plain" : mediaType!
        };

        dict["text"] = content;

        // Blank parse errors are omitted, so the key appears only when there is a message.
        if (!string.IsNullOrWhiteSpace(parseError))
        {
            dict["parse_error"] = parseError;
        }

        return JsonSerializer.SerializeToElement(dict);
    }
}
