// Stand-in API server: Integrations endpoints. The stand-in's one organisation starts with a small
// catalogue of integrations; running one records a run.
using System.Diagnostics;
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Integrations
{
    private const string OrgId = "org-1";

    public static void Map(WebApplication app, Store store)
    {
        var integrations = store.Table("integrations");
        var runs = store.Table("integration_runs");
        foreach (var (slug, enabled) in new[] { ("salla", true), ("zid", true), ("noon", true), ("amazon", false) })
        {
            integrations.Add(new JsonObject
            {
                ["slug"] = slug,
                ["organization_id"] = OrgId,
                ["enabled"] = enabled,
                ["config"] = new JsonObject { ["enabled"] = enabled, ["sync_interval_minutes"] = 60, ["branch"] = "" }
            });
        }

        app.MapGet("/api/v1/integrations", (HttpRequest request) =>
        {
            // The API-key discovery asks for per_page and for the integrations enabled for the store.
            var (page, limit) = Api.Paging(request);
            var enabledOnly = request.Query["enabled_for_store"] == "true";
            lock (store.Gate)
            {
                var found = integrations.Where(r => !enabledOnly || r["enabled"]!.GetValue<bool>()).ToList();
                return Api.Json(new JsonObject
                {
                    ["integrations"] = Api.PageOf(found, page, limit),
                    ["pagination"] = new JsonObject { ["total"] = found.Count, ["page"] = page, ["limit"] = limit }
                });
            }
        });

        app.MapGet("/api/v1/integrations/{orgId}/{slug}/config", (string orgId, string slug) =>
        {
            lock (store.Gate)
            {
                if (orgId != OrgId) return Api.NotFound("organization", orgId);
                var row = integrations.FirstOrDefault(r => Api.Str(r, "slug") == slug);
                return row == null
                    ? Api.NotFound("integration", slug)
                    : Api.Json(new JsonObject { ["slug"] = slug, ["config"] = row["config"]!.DeepClone(), ["items"] = Items(row) });
            }
        });

        app.MapPost("/api/v1/integrations/{orgId}/{slug}/execute", async (string orgId, string slug, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                if (orgId != OrgId) return Api.NotFound("organization", orgId);
                if (integrations.All(r => Api.Str(r, "slug") != slug)) return Api.NotFound("integration", slug);
                return Api.Json(Run(integrations, runs, slug, body["full_sync"]?.GetValue<bool>() ?? false));
            }
        });

        app.MapPost("/api/v1/integrations/{orgId}/execute-batch", async (string orgId, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            var watch = Stopwatch.StartNew();
            lock (store.Gate)
            {
                if (orgId != OrgId) return Api.NotFound("organization", orgId);
                var slugs = (body["slugs"] as JsonArray ?? []).Select(s => s?.ToString() ?? "").ToList();
                if (slugs.Count == 0) return Api.Invalid("slugs", "slugs must name at least one integration");
                var fullSync = body["full_sync"]?.GetValue<bool>() ?? false;
                var results = new JsonArray(slugs.Select(s => (JsonNode)Run(integrations, runs, s, fullSync)).ToArray());
                var successful = results.Count(r => r!["success"]!.GetValue<bool>());
                return Api.Json(new JsonObject
                {
                    ["results"] = results,
                    ["total_requests"] = slugs.Count,
                    ["successful"] = successful,
                    ["failed"] = slugs.Count - successful,
                    ["total_duration_ms"] = watch.ElapsedMilliseconds
                });
            }
        });
    }

    /// <summary>The config as the API-key discovery reads it: one item per setting, its name as code and its value as text.</summary>
    private static JsonArray Items(JsonObject row) =>
        new(((JsonObject)row["config"]!).Select(p => (JsonNode)new JsonObject
        {
            ["id"] = p.Key, ["generic_code"] = p.Key, ["name_en"] = p.Value?.ToString() ?? ""
        }).ToArray());

    /// <summary>Runs one integration: it succeeds when the integration is known and enabled. The run is recorded.</summary>
    private static JsonObject Run(List<JsonObject> integrations, List<JsonObject> runs, string slug, bool fullSync)
    {
        var watch = Stopwatch.StartNew();
        var startedAt = Api.IsoNow();
        var row = integrations.FirstOrDefault(r => Api.Str(r, "slug") == slug);
        var error = row == null ? $"integration '{slug}' not found"
            : row["enabled"]!.GetValue<bool>() ? null : $"integration '{slug}' is disabled";
        var run = new JsonObject
        {
            ["slug"] = slug,
            ["success"] = error == null,
            ["error"] = error,
            ["full_sync"] = fullSync,
            ["duration_ms"] = watch.ElapsedMilliseconds,
            ["started_at"] = startedAt
        };
        runs.Add(run);
        return Api.Copy(run);
    }
}
