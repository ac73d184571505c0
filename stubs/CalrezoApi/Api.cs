// Stand-in API server: the in-memory store and the helpers every area uses.
using System.Text.Json.Nodes;

namespace CalrezoApi;

/// <summary>Everything the stand-in holds. Handlers take <see cref="Gate"/> while they read or change it.</summary>
public sealed class Store
{
    public readonly Lock Gate = new();
    public readonly DateTime Started = DateTime.UtcNow;
    public long Requests;
    public long Failures;
    public readonly HashSet<string> RevokedTokens = [];
    private readonly Dictionary<string, List<JsonObject>> _tables = [];

    /// <summary>The rows of one resource, in the order they were created.</summary>
    public List<JsonObject> Table(string name)
    {
        if (!_tables.TryGetValue(name, out var rows))
        {
            _tables[name] = rows = [];
        }

        return rows;
    }
}

public static class Api
{
    private const string Alphabet = "abcdefghijklmnopqrstuvwxyz0123456789";

    /// <summary>A new random id of letters and digits.</summary>
    public static string NewId(int length = 15) =>
        new(Enumerable.Range(0, length).Select(_ => Alphabet[Random.Shared.Next(Alphabet.Length)]).ToArray());

    /// <summary>The current time as the API writes dates.</summary>
    public static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff'Z'");

    /// <summary>The current time as ISO-8601 with a T.</summary>
    public static string IsoNow() => DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");

    /// <summary>
    /// A bearer token of three dot-separated parts that was not logged out, or any X-API-Key;
    /// health and ping need neither.
    /// </summary>
    public static bool IsAuthorized(HttpContext ctx, Store store)
    {
        var path = ctx.Request.Path.Value;
        if (path is "/api/v1/health" or "/api/v1/ping")
        {
            return true;
        }

        if (!string.IsNullOrWhiteSpace(ctx.Request.Headers["X-API-Key"]))
        {
            return true;
        }

        var token = BearerToken(ctx);
        lock (store.Gate)
        {
            return token != null && !store.RevokedTokens.Contains(token);
        }
    }

    public static string? BearerToken(HttpContext ctx)
    {
        var header = ctx.Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.Ordinal))
        {
            return null;
        }

        var token = header["Bearer ".Length..].Trim();
        return token.Split('.').Length == 3 && token.Split('.').All(p => p.Length > 0) ? token : null;
    }

    /// <summary>
    /// An error body as the library parses it: error/code for the bearer client, and
    /// message/error_code for the API-key services.
    /// </summary>
    public static IResult Error(int status, string code, string message,
        string? resourceType = null, string? resourceId = null, JsonObject? details = null)
    {
        var body = new JsonObject
        {
            ["error"] = message,
            ["message"] = message,
            ["code"] = code,
            ["error_code"] = code,
            ["request_id"] = NewId(12)
        };
        if (resourceType != null) body["resource_type"] = resourceType;
        if (resourceId != null) body["resource_id"] = resourceId;
        if (details != null) body["details"] = details;
        return Results.Json(body, statusCode: status);
    }

    public static IResult NotFound(string resourceType, string id) =>
        Error(404, "NOT_FOUND", $"{resourceType} '{id}' not found", resourceType, id);

    public static IResult Conflict(string resourceType, string id) =>
        Error(409, "CONFLICT", $"{resourceType} '{id}' already exists", resourceType, id);

    /// <summary>A 400 naming the field that is wrong.</summary>
    public static IResult Invalid(string field, string message) =>
        Error(400, "VALIDATION_ERROR", message, details: new JsonObject { [field] = message });

    /// <summary>The JSON object sent as the body; an empty object when there is none.</summary>
    public static async Task<JsonObject> Body(HttpRequest request)
    {
        using var reader = new StreamReader(request.Body);
        var text = await reader.ReadToEndAsync();
        return string.IsNullOrWhiteSpace(text) ? [] : JsonNode.Parse(text) as JsonObject ?? [];
    }

    /// <summary>A write acknowledgement: success, message, timestamp and data.</summary>
    public static IResult Envelope(string message, JsonNode? data, int status = 200) =>
        Results.Json(new JsonObject
        {
            ["success"] = true,
            ["message"] = message,
            ["timestamp"] = Now(),
            ["data"] = data
        }, statusCode: status);

    public static IResult Json(JsonNode? node, int status = 200) => Results.Json(node, statusCode: status);

    /// <summary>A deep copy, so a row can be returned or nested without leaving its table.</summary>
    public static JsonObject Copy(JsonObject row) => (JsonObject)row.DeepClone();

    /// <summary>The string value of a field, or null.</summary>
    public static string? Str(JsonObject row, string name) =>
        row[name] is JsonValue v && v.TryGetValue<string>(out var s) ? s : row[name]?.ToString();

    /// <summary>Copies every field of the body onto the row, except the ones named.</summary>
    public static void Merge(JsonObject row, JsonObject body, params string[] except)
    {
        foreach (var (key, value) in body)
        {
            if (!except.Contains(key))
            {
                row[key] = value?.DeepClone();
            }
        }
    }

    /// <summary>
    /// Reads page and limit from the query (defaults 1 and the given limit); per_page, as the
    /// API-key services send it, stands for limit.
    /// </summary>
    public static (int Page, int Limit) Paging(HttpRequest request, int defaultLimit = 20)
    {
        var page = int.TryParse(request.Query["page"], out var p) && p > 0 ? p : 1;
        var limitName = request.Query.ContainsKey("per_page") ? "per_page" : "limit";
        var limit = int.TryParse(request.Query[limitName], out var l) && l > 0 ? l : defaultLimit;
        return (page, limit);
    }

    /// <summary>A CSV field, quoted when it holds a comma, a quote or a line break.</summary>
    public static string Csv(string? value) =>
        value != null && value.IndexOfAny([',', '"', '\n']) >= 0 ? $"\"{value.Replace("\"", "\"\"")}\"" : value ?? "";

    /// <summary>The rows of one page, copied.</summary>
    public static JsonArray PageOf(IEnumerable<JsonObject> rows, int page, int limit) =>
        new(rows.Skip((page - 1) * limit).Take(limit).Select(r => (JsonNode)Copy(r)).ToArray());

    /// <summary>
    /// The list shape of products, customers, brands and categories:
    /// data, page, limit, count, total_count, has_next.
    /// </summary>
    public static IResult DataPage(IReadOnlyCollection<JsonObject> rows, int page, int limit)
    {
        var data = PageOf(rows, page, limit);
        return Json(new JsonObject
        {
            ["data"] = data,
            ["page"] = page,
            ["limit"] = limit,
            ["count"] = data.Count,
            ["total_count"] = rows.Count,
            ["has_next"] = page * limit < rows.Count
        });
    }
}
