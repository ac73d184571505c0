// Stand-in API server: Offers endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Offers
{
    private static readonly string[] Fixed = ["id", "organization_id", "redeemed_count", "synced", "synced_at", "created", "updated"];
    private static readonly string[] ExactFilters = ["status", "offer_type", "target_scope", "organization_app_id", "target_iv_id", "target_barcode"];

    public static void Map(WebApplication app, Store store)
    {
        var offers = store.Table("offers");

        app.MapPost("/api/v1/offers", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var problem = Problem(offers, body, null);
                return problem != null ? Refusal(problem) : Api.Envelope("Offer created", Api.Copy(Create(offers, body)), 201);
            }
        });

        app.MapGet("/api/v1/offers/{id}", (string id) =>
        {
            lock (store.Gate)
            {
                var row = Find(offers, id);
                return row == null ? Api.NotFound("offer", id) : Api.Json(Api.Copy(row));
            }
        });

        app.MapPut("/api/v1/offers/{id}", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(offers, id);
                if (row == null) return Api.NotFound("offer", id);
                var problem = Problem(offers, body, id);
                if (problem != null) return Refusal(problem);
                Api.Merge(row, body, Fixed);
                row["updated"] = Api.Now();
                return Api.Envelope("Offer updated", Api.Copy(row));
            }
        });

        app.MapMethods("/api/v1/offers/{id}/status", ["PATCH"], async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(offers, id);
                if (row == null) return Api.NotFound("offer", id);
                if (body["status"] == null && body["is_active"] == null)
                    return Api.Invalid("status", "status or is_active is required");
                if (body["status"] != null) row["status"] = Api.Str(body, "status");
                if (body["is_active"] != null) row["is_active"] = body["is_active"]!.GetValue<bool>();
                row["updated"] = Api.Now();
                return Api.Envelope("Offer status updated", Api.Copy(row));
            }
        });

        app.MapDelete("/api/v1/offers/{id}", (string id) =>
        {
            lock (store.Gate)
            {
                var row = Find(offers, id);
                if (row == null) return Api.NotFound("offer", id);
                offers.Remove(row);
                return Api.Envelope("Offer deleted", new JsonObject { ["id"] = id });
            }
        });

        app.MapGet("/api/v1/offers", (HttpRequest request) =>
        {
            var (page, limit) = Api.Paging(request);
            var q = request.Query;
            lock (store.Gate)
            {
                IEnumerable<JsonObject> rows = offers;
                foreach (var name in ExactFilters.Where(n => !string.IsNullOrEmpty(q[n])))
                    rows = rows.Where(r => Api.Str(r, name) == q[name]);
                foreach (var name in new[] { "is_active", "synced" }.Where(n => bool.TryParse(q[n], out _)))
                    rows = rows.Where(r => r[name]!.GetValue<bool>() == bool.Parse(q[name]!));
                if (!string.IsNullOrEmpty(q["search"]))
                    rows = rows.Where(r => $"{Api.Str(r, "name")} {Api.Str(r, "description")}"
                        .Contains(q["search"]!, StringComparison.OrdinalIgnoreCase));
                // from/to keep the offers whose window overlaps [from, to].
                if (!string.IsNullOrEmpty(q["from"]))
                    rows = rows.Where(r => string.IsNullOrEmpty(Api.Str(r, "end_at")) || string.CompareOrdinal(Api.Str(r, "end_at"), q["from"]) >= 0);
                if (!string.IsNullOrEmpty(q["to"]))
                    rows = rows.Where(r => string.IsNullOrEmpty(Api.Str(r, "start_at")) || string.CompareOrdinal(Api.Str(r, "start_at"), q["to"]) <= 0);
                var sort = q["sort"].ToString();
                if (sort.Length > 0)
                {
                    var field = sort.TrimStart('-', '+');
                    Func<JsonObject, object?> key = r => r[field] is JsonValue v && v.TryGetValue<double>(out var d) ? d : Api.Str(r, field);
                    rows = sort[0] == '-' ? rows.OrderByDescending(key) : rows.OrderBy(key);
                }

                return Api.DataPage(rows.ToList(), page, limit);
            }
        });

        app.MapPost("/api/v1/offers/bulk", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            var ids = new JsonArray();
            var errors = new JsonArray();
            lock (store.Gate)
            {
                var items = body["offers"] as JsonArray ?? [];
                for (var i = 0; i < items.Count; i++)
                {
                    var item = items[i] as JsonObject ?? [];
                    // An offer with a known remote_offer_id is updated; any other is created.
                    var remote = Api.Str(item, "remote_offer_id");
                    var row = string.IsNullOrEmpty(remote) ? null : offers.FirstOrDefault(r => Api.Str(r, "remote_offer_id") == remote);
                    var problem = Problem(offers, item, row == null ? null : Api.Str(row, "id"));
                    if (problem != null)
                    {
                        errors.Add(new JsonObject { ["offer_id"] = row == null ? null : Api.Str(row, "id"), ["index"] = i, ["error"] = problem });
                        continue;
                    }

                    if (row == null)
                    {
                        row = Create(offers, item);
                    }
                    else
                    {
                        Api.Merge(row, item, Fixed);
                        row["updated"] = Api.Now();
                    }

                    ids.Add(Api.Str(row, "id"));
                }
            }

            return Api.Envelope($"{ids.Count} offers processed", new JsonObject
            {
                ["processed"] = ids.Count,
                ["failed"] = errors.Count,
                ["offer_ids"] = ids,
                ["errors"] = errors
            });
        });

        app.MapPost("/api/v1/offers/{id}/clone", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var source = Find(offers, id);
                if (source == null) return Api.NotFound("offer", id);
                var copy = Api.Copy(source);
                // The copy starts as a new, inactive draft that belongs to no remote offer.
                copy.Remove("remote_offer_id");
                copy["name"] = $"{Api.Str(source, "name")} (copy)";
                copy["status"] = "draft";
                copy["is_active"] = false;
                Api.Merge(copy, body, Fixed);
                var problem = Problem(offers, copy, null);
                return problem != null ? Refusal(problem) : Api.Envelope("Offer cloned", Api.Copy(Create(offers, copy)), 201);
            }
        });
    }

    private static JsonObject? Find(List<JsonObject> offers, string id) => offers.FirstOrDefault(r => Api.Str(r, "id") == id);

    /// <summary>Why a body cannot be stored: a blank name or type, or a remote_offer_id another offer has.</summary>
    private static string? Problem(List<JsonObject> offers, JsonObject body, string? id)
    {
        foreach (var field in new[] { "name", "offer_type" })
        {
            if ((id == null || body.ContainsKey(field)) && string.IsNullOrWhiteSpace(Api.Str(body, field)))
                return $"{field} is required";
        }

        var remote = Api.Str(body, "remote_offer_id");
        return !string.IsNullOrEmpty(remote) && offers.Any(r => Api.Str(r, "remote_offer_id") == remote && Api.Str(r, "id") != id)
            ? $"remote_offer_id '{remote}' belongs to another offer"
            : null;
    }

    private static IResult Refusal(string problem) => problem.StartsWith("remote_offer_id")
        ? Api.Error(409, "CONFLICT", problem, "offer")
        : Api.Invalid(problem.Split(' ')[0], problem);

    private static JsonObject Create(List<JsonObject> offers, JsonObject body)
    {
        var now = Api.Now();
        var row = new JsonObject { ["id"] = Api.NewId(), ["organization_id"] = "org-1", ["status"] = "draft" };
        Api.Merge(row, body, Fixed);
        row["is_active"] ??= Api.Str(row, "status") == "active";
        row["redeemed_count"] = 0;
        row["synced"] = false;
        row["synced_at"] = "";
        row["created"] = now;
        row["updated"] = now;
        offers.Add(row);
        return row;
    }
}
