// Stand-in API server: Branches endpoints.
using System.Globalization;
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Branches
{
    private static readonly string[] Fixed = ["id", "created", "updated", "organization_id"];
    private static readonly string[] JsonParts = ["location", "vendor_ids", "working_hours"];

    public static void Map(WebApplication app, Store store)
    {
        var rows = store.Table("branches");

        app.MapGet("/api/v1/branches", (HttpRequest request) =>
        {
            var (page, limit) = Api.Paging(request);
            var q = request.Query;
            lock (store.Gate)
            {
                IEnumerable<JsonObject> found = rows;
                if (bool.TryParse(q["active"], out var active))
                    found = found.Where(r => string.Equals(r["active"]?.ToString(), active.ToString(), StringComparison.OrdinalIgnoreCase));
                if (!string.IsNullOrEmpty(q["status"]))
                    found = found.Where(r => string.Equals(Api.Str(r, "status"), q["status"], StringComparison.OrdinalIgnoreCase));
                if (q["search"].ToString() is { Length: > 0 } search)
                    found = found.Where(r => new[] { "iv_id", "name_en", "name_ar" }
                        .Any(f => Api.Str(r, f)?.Contains(search, StringComparison.OrdinalIgnoreCase) == true));
                if (Num(q["near_lat"]) is { } lat && Num(q["near_lon"]) is { } lon)
                {
                    var radius = Num(q["radius_km"]) ?? 10;
                    found = found.Where(r => Km(lat, lon, Num(r["location"]?["lat"]) ?? 0, Num(r["location"]?["lon"]) ?? 0) <= radius);
                }

                var all = Sort(found, q["sort"].ToString()).ToList();
                var pages = (all.Count + limit - 1) / limit;
                return Api.Json(new JsonObject
                {
                    ["branches"] = Api.PageOf(all, page, limit),
                    ["pagination"] = new JsonObject
                    {
                        ["page"] = page, ["per_page"] = limit, ["total"] = all.Count, ["total_items"] = all.Count,
                        ["total_pages"] = pages, ["has_next"] = page < pages, ["has_next_page"] = page < pages,
                        ["has_prev"] = page > 1
                    }
                });
            }
        });

        app.MapPost("/api/v1/branches", async (HttpRequest request) =>
        {
            var body = await Read(request);
            lock (store.Gate)
            {
                var (row, error) = Create(rows, body);
                return error ?? Api.Envelope("Branch created", new JsonObject { ["id"] = row!["id"]!.DeepClone(), ["iv_id"] = row["iv_id"]!.DeepClone() }, 201);
            }
        });

        app.MapPost("/api/v1/branches/bulk", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var created = new JsonArray();
                var failed = new JsonArray();
                foreach (var item in (body["branches"] as JsonArray ?? []).OfType<JsonObject>())
                {
                    var ivId = Api.Str(item, "iv_id");
                    var (_, error) = Create(rows, item);
                    if (error == null) created.Add(ivId);
                    else failed.Add(new JsonObject { ["iv_id"] = ivId, ["error"] = string.IsNullOrWhiteSpace(ivId) ? "iv_id is required" : "already exists" });
                }

                return Api.Json(new JsonObject
                {
                    ["success"] = failed.Count == 0, ["total"] = created.Count + failed.Count, ["created"] = created, ["failed"] = failed
                });
            }
        });

        app.MapGet("/api/v1/branches/{ivId}", (string ivId) =>
        {
            lock (store.Gate)
            {
                var row = Find(rows, ivId);
                return row == null ? Api.NotFound("branch", ivId) : Api.Json(Api.Copy(row));
            }
        });

        app.MapPut("/api/v1/branches/{ivId}", async (string ivId, HttpRequest request) =>
        {
            var body = await Read(request);
            lock (store.Gate)
            {
                var row = Find(rows, ivId);
                if (row == null) return Api.NotFound("branch", ivId);
                var newId = Api.Str(body, "iv_id");
                if (!string.IsNullOrWhiteSpace(newId) && newId != ivId && Find(rows, newId) != null) return Api.Conflict("branch", newId);
                if (string.IsNullOrWhiteSpace(newId)) body.Remove("iv_id");
                Api.Merge(row, body, Fixed);
                row["updated"] = Api.Now();
                Periods(row);
                return Api.Envelope("Branch updated", new JsonObject { ["iv_id"] = Api.Str(row, "iv_id") });
            }
        });

        app.MapPut("/api/v1/branches/{ivId}/working-hours", async (string ivId, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(rows, ivId);
                if (row == null) return Api.NotFound("branch", ivId);
                row["working_hours"] = (body["working_hours"] as JsonObject ?? body).DeepClone();
                row["updated"] = Api.Now();
                Periods(row);
                return Api.Envelope("Working hours updated", Api.Copy(row));
            }
        });

        app.MapDelete("/api/v1/branches/{ivId}", (string ivId) =>
        {
            lock (store.Gate)
            {
                var row = Find(rows, ivId);
                if (row == null) return Api.NotFound("branch", ivId);
                rows.Remove(row);
                return Api.Json(new JsonObject { ["success"] = true, ["message"] = $"Branch '{ivId}' deleted" });
            }
        });
    }

    private static JsonObject? Find(List<JsonObject> rows, string ivId) => rows.FirstOrDefault(r => Api.Str(r, "iv_id") == ivId);

    private static (JsonObject? Row, IResult? Error) Create(List<JsonObject> rows, JsonObject body)
    {
        var ivId = Api.Str(body, "iv_id");
        if (string.IsNullOrWhiteSpace(ivId)) return (null, Api.Invalid("iv_id", "iv_id is required"));
        if (Find(rows, ivId) != null) return (null, Api.Conflict("branch", ivId));
        var now = Api.Now();
        var row = new JsonObject
        {
            ["id"] = Api.NewId(), ["name_en"] = "", ["name_ar"] = "", ["status"] = "New", ["active"] = true, ["is_primary"] = false,
            ["location"] = new JsonObject { ["lat"] = 0.0, ["lon"] = 0.0 }, ["photos"] = new JsonArray(), ["vendor_ids"] = new JsonObject(),
            ["organization_id"] = "org-1", ["created"] = now, ["updated"] = now
        };
        Api.Merge(row, body, Fixed);
        Periods(row);
        rows.Add(row);
        return (row, null);
    }

    /// <summary>The JSON body, or the multipart form turned into the same fields with stored file names.</summary>
    private static async Task<JsonObject> Read(HttpRequest request)
    {
        if (!request.HasFormContentType) return await Api.Body(request);
        var form = await request.ReadFormAsync();
        var body = new JsonObject();
        foreach (var (key, value) in form)
        {
            var text = value.ToString();
            body[key] = JsonParts.Contains(key) ? JsonNode.Parse(text)
                : key is "active" or "is_primary" ? bool.Parse(text) : text;
        }

        foreach (var name in new[] { "hero_image", "banner_image" })
            if (form.Files.GetFile(name) is { } file) body[name] = Stored(file);
        if (form.Files.GetFiles("photos") is { Count: > 0 } photos)
            body["photos"] = new JsonArray(photos.Select(p => (JsonNode)Stored(p)).ToArray());
        return body;
    }

    private static string Stored(IFormFile file) =>
        $"{Path.GetFileNameWithoutExtension(file.FileName)}_{Api.NewId(10)}{Path.GetExtension(file.FileName)}";

    /// <summary>Fills working_hours_periods from working_hours (split shifts where given).</summary>
    private static void Periods(JsonObject row)
    {
        var periods = new JsonArray();
        foreach (var (day, node) in row["working_hours"] as JsonObject ?? [])
        {
            if (node is not JsonObject schedule || schedule["closed"]?.ToString() == "true") continue;
            var windows = schedule["periods"] is JsonArray { Count: > 0 } split ? split.OfType<JsonObject>() : [schedule];
            foreach (var w in windows)
            {
                if (Api.Str(w, "open") is not { } open || Api.Str(w, "close") is not { } close) continue;
                periods.Add(new JsonObject
                {
                    ["OpenHour"] = int.Parse(open.Split(':')[0]), ["OpenMinute"] = int.Parse(open.Split(':')[1]),
                    ["CloseHour"] = int.Parse(close.Split(':')[0]), ["CloseMinute"] = int.Parse(close.Split(':')[1]),
                    ["WeekDay"] = char.ToUpperInvariant(day[0]) + day[1..]
                });
            }
        }

        row["working_hours_periods"] = periods;
    }

    private static IEnumerable<JsonObject> Sort(IEnumerable<JsonObject> rows, string sort)
    {
        var field = sort.TrimStart('-') is "updated" or "name_en" or "name_ar" ? sort.TrimStart('-') : "created";
        // Equal values keep creation order, so "-created" lists the newest first.
        var ordered = rows.Select((r, i) => (r, i)).OrderBy(x => Api.Str(x.r, field), StringComparer.Ordinal).ThenBy(x => x.i);
        var list = ordered.Select(x => x.r);
        return sort.StartsWith('-') ? list.Reverse() : list;
    }

    private static double? Num(object? value) =>
        double.TryParse(value?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;

    /// <summary>Great-circle distance in km.</summary>
    private static double Km(double lat1, double lon1, double lat2, double lon2)
    {
        static double Rad(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2)
                + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
        return 6371 * 2 * Math.Asin(Math.Sqrt(a));
    }
}
