// Stand-in API server: Products endpoints.
using System.Text;
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Products
{
    private static readonly string[] Flags =
    [
        "is_enabled", "is_pom", "is_refrigerated", "is_breakable", "is_restricted",
        "is_fast_moving", "is_quick_commerce", "is_shippable", "is_wasfaty"
    ];

    public static void Map(WebApplication app, Store store)
    {
        var rows = store.Table("products");

        app.MapGet("/api/v1/products", (HttpRequest request) =>
        {
            var (page, limit) = Api.Paging(request, 50);
            var q = request.Query;
            lock (store.Gate)
            {
                var skus = store.Table("skus");
                var found = rows.Where(p =>
                    Matches(p, "is_enabled", q["enabled"]) &&
                    (string.IsNullOrEmpty(q["status"]) || p["is_enabled"]!.GetValue<bool>() == (q["status"] == "active")) &&
                    Matches(p, "is_fast_moving", q["is_fast_moving"]) &&
                    Matches(p, "is_refrigerated", q["is_refrigerated"]) &&
                    Matches(p, "is_quick_commerce", q["is_quick_commerce"]) &&
                    (string.IsNullOrEmpty(q["category_id"]) || Api.Str(p, "category_id") == q["category_id"]) &&
                    (string.IsNullOrEmpty(q["brand_id"]) || Api.Str(p, "brand_id") == q["brand_id"]) &&
                    (string.IsNullOrEmpty(q["search"]) || new[] { "iv_id", "name_en", "name_ar", "barcode" }
                        .Any(f => Api.Str(p, f)?.Contains(q["search"]!, StringComparison.OrdinalIgnoreCase) == true)) &&
                    (string.IsNullOrEmpty(q["has_stock"]) || bool.Parse(q["has_stock"]!) == skus.Any(s =>
                        Api.Str(s, "product_iv_id") == Api.Str(p, "iv_id") && s["qty"]!.GetValue<int>() > 0))).ToList();
                return Api.DataPage(found, page, limit);
            }
        });

        app.MapPost("/api/v1/products", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var (row, error) = Create(rows, body);
                return error ?? Api.Envelope("Product created",
                    new JsonObject { ["id"] = row!["id"]!.DeepClone(), ["iv_id"] = row["iv_id"]!.DeepClone() }, 201);
            }
        });

        app.MapPost("/api/v1/products/bulk", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            if (body["products"] is not JsonArray items)
            {
                return Api.Invalid("products", "products must be an array");
            }

            lock (store.Gate)
            {
                int created = 0, updated = 0;
                var errors = new JsonArray();
                for (var i = 0; i < items.Count; i++)
                {
                    var item = items[i] as JsonObject ?? [];
                    var existing = Find(rows, Api.Str(item, "iv_id"));
                    if (existing != null)
                    {
                        Update(existing, item);
                        updated++;
                    }
                    else if (Create(rows, item).Error == null)
                    {
                        created++;
                    }
                    else
                    {
                        errors.Add(new JsonObject { ["index"] = i, ["error"] = "iv_id is required" });
                    }
                }

                return Api.Envelope("Bulk processed", new JsonObject
                {
                    ["created"] = created,
                    ["updated"] = updated,
                    ["failed"] = errors.Count,
                    ["errors"] = errors
                });
            }
        });

        app.MapGet("/api/v1/products/export", () =>
        {
            string[] columns = ["iv_id", "name_en", "name_ar", "barcode", "brand_id", "category_id", "average_price", "is_enabled"];
            var csv = new StringBuilder(string.Join(',', columns)).Append('\n');
            lock (store.Gate)
            {
                foreach (var row in rows)
                {
                    csv.Append(string.Join(',', columns.Select(c => Api.Csv(Api.Str(row, c))))).Append('\n');
                }
            }

            return Results.Text(csv.ToString(), "text/csv");
        });

        foreach (var prefix in new[] { "/api/v1/products/iv", "/api/v1/products" })
        {
            app.MapGet(prefix + "/{ivId}", (string ivId) =>
            {
                lock (store.Gate)
                {
                    var row = Find(rows, ivId);
                    return row == null ? Api.NotFound("product", ivId) : Api.Json(Api.Copy(row));
                }
            });

            app.MapPut(prefix + "/{ivId}", async (string ivId, HttpRequest request) =>
            {
                var body = await Api.Body(request);
                lock (store.Gate)
                {
                    var row = Find(rows, ivId);
                    if (row == null)
                    {
                        return Api.NotFound("product", ivId);
                    }

                    Update(row, body);
                    return Api.Envelope("Product updated", new JsonObject { ["iv_id"] = ivId });
                }
            });

            app.MapDelete(prefix + "/{ivId}", (string ivId) =>
            {
                lock (store.Gate)
                {
                    var row = Find(rows, ivId);
                    if (row == null)
                    {
                        return Api.NotFound("product", ivId);
                    }

                    rows.Remove(row);
                    return Api.Envelope("Product deleted", new JsonObject { ["iv_id"] = ivId });
                }
            });
        }

        // The draft is written from what the product holds; saving puts the (possibly edited)
        // draft into the product's descriptions.
        app.MapPost("/api/v1/products/{id}/ai-description/draft", (string id) =>
        {
            lock (store.Gate)
            {
                var row = Find(rows, id);
                if (row == null)
                {
                    return Api.NotFound("product", id);
                }

                var name = Api.Str(row, "name_en") ?? Api.Str(row, "iv_id");
                var facts = new List<string>();
                if (Api.Str(row, "brand_id") is { } brand) facts.Add($"from brand {brand}");
                if (row["is_refrigerated"]!.GetValue<bool>()) facts.Add("kept refrigerated");
                if (row["is_pom"]!.GetValue<bool>()) facts.Add("sold on prescription only");
                var draft = new JsonObject
                {
                    ["iv_id"] = Api.Str(row, "iv_id"),
                    ["desc_en"] = facts.Count == 0 ? $"{name}." : $"{name}, {string.Join(", ", facts)}.",
                    ["desc_ar"] = Api.Str(row, "name_ar") ?? "",
                    ["status"] = "draft",
                    ["created"] = Api.Now()
                };
                row["ai_description_draft"] = draft;
                return Api.Envelope("Draft created", draft.DeepClone(), 201);
            }
        });

        app.MapPut("/api/v1/products/{id}/ai-description/draft", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(rows, id);
                if (row == null)
                {
                    return Api.NotFound("product", id);
                }

                if (row["ai_description_draft"] is not JsonObject draft)
                {
                    return Api.Error(404, "NOT_FOUND", $"No description draft for product '{id}'", "ai_description_draft", id);
                }

                Api.Merge(draft, body, "iv_id", "status", "created");
                draft["status"] = "saved";
                row["desc_en"] = draft["desc_en"]?.DeepClone();
                row["desc_ar"] = draft["desc_ar"]?.DeepClone();
                row["updated"] = Api.Now();
                return Api.Envelope("Description saved", draft.DeepClone());
            }
        });

        // The first photo becomes the hero image, later ones (or is_hero:false) secondary images.
        app.MapPost("/api/v1/products/{id}/photo", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            var url = Api.Str(body, "url");
            if (string.IsNullOrWhiteSpace(url))
            {
                return Api.Invalid("url", "url is required");
            }

            lock (store.Gate)
            {
                var row = Find(rows, id);
                if (row == null)
                {
                    return Api.NotFound("product", id);
                }

                var hero = body["is_hero"]?.GetValue<bool>() ?? Api.Str(row, "hero_image_url") == null;
                if (hero)
                {
                    row["hero_image_url"] = url;
                }
                else
                {
                    (row["secondary_images_urls"] as JsonArray ?? (JsonArray)(row["secondary_images_urls"] = new JsonArray())).Add(url);
                }

                row["updated"] = Api.Now();
                return Api.Envelope("Photo added", new JsonObject
                {
                    ["iv_id"] = Api.Str(row, "iv_id"),
                    ["hero_image_url"] = Api.Str(row, "hero_image_url"),
                    ["secondary_images_urls"] = row["secondary_images_urls"]?.DeepClone()
                }, 201);
            }
        });
    }

    /// <summary>A product by iv_id, or by its generated id.</summary>
    private static JsonObject? Find(List<JsonObject> rows, string? key) =>
        rows.FirstOrDefault(p => Api.Str(p, "iv_id") == key) ?? rows.FirstOrDefault(p => Api.Str(p, "id") == key);

    private static (JsonObject? Row, IResult? Error) Create(List<JsonObject> rows, JsonObject body)
    {
        var ivId = Api.Str(body, "iv_id");
        if (string.IsNullOrWhiteSpace(ivId))
        {
            return (null, Api.Invalid("iv_id", "iv_id is required"));
        }

        if (rows.Any(p => Api.Str(p, "iv_id") == ivId))
        {
            return (null, Api.Conflict("product", ivId));
        }

        var row = new JsonObject { ["id"] = Api.NewId(), ["iv_id"] = ivId, ["organization_id"] = "org-1", ["created"] = Api.Now() };
        Update(row, body);
        rows.Add(row);
        return (row, null);
    }

    /// <summary>Copies the sent fields, keeps every flag a boolean and stamps the change.</summary>
    private static void Update(JsonObject row, JsonObject body)
    {
        Api.Merge(row, body, "id", "iv_id", "organization_id", "created", "updated");
        foreach (var flag in Flags)
        {
            row[flag] = row[flag] is JsonValue v && v.TryGetValue<bool>(out var b) && b;
        }

        row["updated"] = Api.Now();
    }

    private static bool Matches(JsonObject row, string flag, string? wanted) =>
        string.IsNullOrEmpty(wanted) || row[flag]!.GetValue<bool>() == bool.Parse(wanted);
}
