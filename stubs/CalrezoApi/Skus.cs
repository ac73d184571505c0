// Stand-in API server: Skus endpoints.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Skus
{
    private static readonly string[] Stock = ["qty", "max_qty", "buffer", "reorder_threshold"];

    private static readonly string[] Keys =
        ["id", "iv_id", "branch_iv_id", "product_iv_id", "product_id", "organization_id", "hash", "created", "updated"];

    public static void Map(WebApplication app, Store store)
    {
        var rows = store.Table("skus");

        app.MapGet("/api/v1/skus", (HttpRequest request) =>
        {
            var (page, limit) = Api.Paging(request, 50);
            var q = request.Query;
            lock (store.Gate)
            {
                var found = rows.Where(s =>
                    (string.IsNullOrEmpty(q["branch_iv_id"]) || Api.Str(s, "branch_iv_id") == q["branch_iv_id"]) &&
                    (string.IsNullOrEmpty(q["branch"]) || Api.Str(s, "branch_iv_id") == q["branch"]) &&
                    (string.IsNullOrEmpty(q["search"]) || new[] { "iv_id", "barcode", "product_iv_id" }
                        .Any(f => Api.Str(s, f)?.Contains(q["search"]!, StringComparison.OrdinalIgnoreCase) == true)) &&
                    (string.IsNullOrEmpty(q["status"]) || Available(s) == (q["status"] == "available")) &&
                    (string.IsNullOrEmpty(q["product_iv_id"]) || Api.Str(s, "product_iv_id") == q["product_iv_id"]) &&
                    (string.IsNullOrEmpty(q["available"]) || Available(s) == bool.Parse(q["available"]!)) &&
                    (string.IsNullOrEmpty(q["low_stock"]) || LowStock(s) == bool.Parse(q["low_stock"]!))).ToList();
                return Api.Json(new JsonObject
                {
                    ["items"] = Api.PageOf(found, page, limit),
                    ["page"] = page,
                    ["perPage"] = limit,
                    ["totalItems"] = found.Count,
                    ["totalPages"] = (found.Count + limit - 1) / limit,
                    ["stats"] = new JsonObject
                    {
                        ["total"] = found.Count,
                        ["available"] = found.Count(Available),
                        ["low_stock"] = found.Count(LowStock),
                        ["out_of_stock"] = found.Count(s => Int(s, "qty") == 0),
                        ["total_value"] = found.Sum(s => s["price"]!.GetValue<double>() * Int(s, "qty"))
                    },
                    ["success"] = true
                });
            }
        });

        app.MapPost("/api/v1/skus", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var (row, error) = Create(store, body);
                return error ?? Api.Envelope("SKU created", Api.Copy(row!), 201);
            }
        });

        app.MapPost("/api/v1/skus/bulk", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            if (body["skus"] is not JsonArray items)
            {
                return Api.Invalid("skus", "skus must be an array");
            }

            lock (store.Gate)
            {
                int created = 0, updated = 0;
                var errors = new JsonArray();
                for (var i = 0; i < items.Count; i++)
                {
                    var item = items[i] as JsonObject ?? [];
                    var existing = Find(rows, Api.Str(item, "iv_id"), Api.Str(item, "branch_iv_id"));
                    var error = existing != null ? Update(store, existing, item)
                        : Create(store, item).Error != null ? "iv_id and branch_iv_id are required; stock fields are whole numbers" : null;
                    if (error != null)
                    {
                        errors.Add(new JsonObject { ["index"] = i, ["iv_id"] = Api.Str(item, "iv_id"), ["error"] = error });
                    }
                    else if (existing != null)
                    {
                        updated++;
                    }
                    else
                    {
                        created++;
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

        // Each product's prices across the branches that hold an available SKU of it.
        app.MapGet("/api/v1/skus/feed-prices", () =>
        {
            lock (store.Gate)
            {
                var items = new JsonArray(rows.Where(Available).GroupBy(s => Api.Str(s, "product_iv_id") ?? "")
                    .Select(g => (JsonNode)new JsonObject
                    {
                        ["product_iv_id"] = g.Key,
                        ["min_price"] = g.Min(s => s["price"]!.GetValue<double>()),
                        ["max_price"] = g.Max(s => s["price"]!.GetValue<double>()),
                        ["qty"] = g.Sum(s => Int(s, "qty")),
                        ["prices"] = new JsonArray(g.Select(s => (JsonNode)new JsonObject
                        {
                            ["iv_id"] = Api.Str(s, "iv_id"),
                            ["branch_iv_id"] = Api.Str(s, "branch_iv_id"),
                            ["price"] = s["price"]!.GetValue<double>()
                        }).ToArray())
                    }).ToArray());
                return Api.Json(new JsonObject { ["items"] = items, ["count"] = items.Count, ["generated_at"] = Api.IsoNow() });
            }
        });

        app.MapGet("/api/v1/skus/iv/{ivId}", (string ivId, string? branch_iv_id) =>
        {
            lock (store.Gate)
            {
                var row = Find(rows, ivId, branch_iv_id);
                return row == null ? Api.NotFound("sku", ivId) : Api.Envelope("SKU found", Api.Copy(row));
            }
        });

        app.MapPut("/api/v1/skus/iv/{ivId}", async (string ivId, string? branch_iv_id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(rows, ivId, branch_iv_id);
                if (row == null)
                {
                    return Api.NotFound("sku", ivId);
                }

                var changed = new JsonArray(body.Select(p => p.Key).Where(k => !Keys.Contains(k)).Select(k => (JsonNode)k).ToArray());
                var error = Update(store, row, body);
                return error != null
                    ? Api.Invalid("body", error)
                    : Api.Envelope("SKU updated", new JsonObject { ["iv_id"] = ivId, ["updated"] = changed });
            }
        });

        // The API-key SKU service reads a SKU bare, by iv_id (in its branch) or id.
        app.MapGet("/api/v1/skus/{id}", (string id, string? branch) =>
        {
            lock (store.Gate)
            {
                var row = Find(rows, id, branch) ?? rows.FirstOrDefault(s => Api.Str(s, "id") == id);
                return row == null ? Api.NotFound("sku", id) : Api.Json(Api.Copy(row));
            }
        });

        // Availability follows the quantity unless it is sent. The API-key SKU service sends it by PUT.
        var stock = async (string ivId, string? branch_iv_id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            if (body["qty"] == null && body["available"] == null)
            {
                return Api.Invalid("qty", "qty or available is required");
            }

            lock (store.Gate)
            {
                var row = Find(rows, ivId, branch_iv_id ?? Api.Str(body, "branch_iv_id"));
                if (row == null)
                {
                    return Api.NotFound("sku", ivId);
                }

                var change = new JsonObject { ["qty"] = body["qty"]?.DeepClone(), ["available"] = body["available"]?.DeepClone() };
                if (change["qty"] == null) change.Remove("qty");
                if (change["available"] == null) change["available"] = Num(change["qty"]) > 0;
                var error = Update(store, row, change);
                return error != null
                    ? Api.Invalid("qty", error)
                    : Api.Envelope("Stock updated", new JsonObject { ["iv_id"] = ivId, ["updated"] = Api.Copy(change) });
            }
        };
        app.MapPatch("/api/v1/skus/iv/{ivId}/stock", stock);
        app.MapPut("/api/v1/skus/{ivId}", stock);

        app.MapDelete("/api/v1/skus/iv/{ivId}", (string ivId, string? branch_iv_id) =>
        {
            lock (store.Gate)
            {
                var row = Find(rows, ivId, branch_iv_id);
                if (row == null)
                {
                    return Api.NotFound("sku", ivId);
                }

                rows.Remove(row);
                return Api.Envelope("SKU deleted", new JsonObject { ["iv_id"] = ivId, ["branch_iv_id"] = Api.Str(row, "branch_iv_id") });
            }
        });
    }

    /// <summary>A SKU in a branch; without a branch, the first one created under that id.</summary>
    private static JsonObject? Find(List<JsonObject> rows, string? ivId, string? branchIvId) =>
        rows.FirstOrDefault(s => Api.Str(s, "iv_id") == ivId &&
                                 (string.IsNullOrEmpty(branchIvId) || Api.Str(s, "branch_iv_id") == branchIvId));

    private static (JsonObject? Row, IResult? Error) Create(Store store, JsonObject body)
    {
        var ivId = Api.Str(body, "iv_id");
        var branchIvId = Api.Str(body, "branch_iv_id");
        if (string.IsNullOrWhiteSpace(ivId) || string.IsNullOrWhiteSpace(branchIvId))
        {
            return (null, Api.Invalid(string.IsNullOrWhiteSpace(ivId) ? "iv_id" : "branch_iv_id", "iv_id and branch_iv_id are required"));
        }

        var rows = store.Table("skus");
        if (rows.Any(s => Api.Str(s, "iv_id") == ivId && Api.Str(s, "branch_iv_id") == branchIvId))
        {
            return (null, Api.Conflict("sku", ivId));
        }

        var row = new JsonObject
        {
            ["id"] = Api.NewId(), ["iv_id"] = ivId, ["branch_iv_id"] = branchIvId, ["product_iv_id"] = "", ["product_id"] = "",
            ["organization_id"] = "org-1", ["u_id"] = "", ["category_id"] = "", ["barcode"] = "",
            ["available"] = false, ["price"] = 0.0, ["qty"] = 0, ["max_qty"] = 0, ["buffer"] = 0, ["reorder_threshold"] = 0,
            ["created"] = Api.IsoNow()
        };
        var error = Update(store, row, body);
        if (error != null)
        {
            return (null, Api.Invalid("body", error));
        }

        rows.Add(row);
        return (row, null);
    }

    /// <summary>
    /// Copies the sent fields onto the row, relinks the product when one is named, and restamps it;
    /// gives the problem instead when a stock field is not a whole number.
    /// </summary>
    private static string? Update(Store store, JsonObject row, JsonObject body)
    {
        foreach (var field in Stock)
        {
            if (body[field] != null && (Num(body[field]) is not { } d || d != Math.Floor(d) || d < 0))
            {
                return $"{field} must be a whole number";
            }
        }

        Api.Merge(row, body, Keys);
        foreach (var field in Stock)
        {
            row[field] = (int)(Num(row[field]) ?? 0);
        }

        row["price"] = Num(row["price"]) ?? 0;
        row["available"] = row["available"]?.GetValue<bool>() ?? false;
        if (!string.IsNullOrEmpty(Api.Str(body, "product_iv_id")))
        {
            row["product_iv_id"] = Api.Str(body, "product_iv_id");
            row["product_id"] = store.Table("products").FirstOrDefault(p => Api.Str(p, "iv_id") == Api.Str(body, "product_iv_id")) is { } product
                ? Api.Str(product, "id")
                : "";
        }

        row["hash"] = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(
            $"{row["price"]}|{row["qty"]}|{row["available"]}"))).ToLowerInvariant();
        row["updated"] = Api.IsoNow();
        return null;
    }

    private static double? Num(JsonNode? node) =>
        node is JsonValue && double.TryParse(node.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;

    private static int Int(JsonObject row, string field) => row[field]!.GetValue<int>();

    private static bool Available(JsonObject row) => row["available"]!.GetValue<bool>();

    private static bool LowStock(JsonObject row) => Int(row, "qty") <= Int(row, "reorder_threshold");
}
