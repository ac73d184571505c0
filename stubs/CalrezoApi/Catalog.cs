// Stand-in API server: Catalog endpoints (brands, categories and generics), keyed by brand_code, code
// and generic_code.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Catalog
{
    /// <summary>One catalogue resource: its table, its name in errors, its key and its product list.</summary>
    private sealed record Kind(string Table, string Resource, string Key, string Products);

    private static readonly Kind Brands = new("brands", "brand", "brand_code", "products");
    private static readonly Kind Categories = new("categories", "category", "code", "product_ids");
    private static readonly Kind Generics = new("generics", "generic", "generic_code", "products");

    public static void Map(WebApplication app, Store store)
    {
        foreach (var kind in new[] { Brands, Categories, Generics })
        {
            MapKind(app, store, kind);
        }

        app.MapPatch("/api/v1/categories/code/{code}/move", async (string code, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(store, Categories, code);
                if (row == null) return Api.NotFound("category", code);
                // A missing or empty parent moves the category to the top level.
                var change = new JsonObject { ["parent"] = Api.Str(body, "parent") ?? "" };
                if (Problem(store, Categories, change, row) is { } problem) return Refuse(Categories, code, problem);
                Change(row, Categories, change);
                return Api.Envelope("Category moved", Render(store, Categories, row));
            }
        });
        app.MapGet("/api/v1/categories/tree", (HttpRequest request) =>
        {
            string? root = request.Query["root"];
            int? maxDepth = int.TryParse(request.Query["max_depth"], out var d) ? d : null;
            lock (store.Gate)
            {
                var top = store.Table(Categories.Table).Where(r => string.IsNullOrEmpty(Api.Str(r, "parent"))).ToList();
                if (!string.IsNullOrEmpty(root))
                {
                    var start = Find(store, Categories, root);
                    if (start == null) return Api.NotFound("category", root);
                    top = [start];
                }

                var nodes = top.Select(r => (JsonNode)Node(store, r, 1, maxDepth ?? int.MaxValue)).ToArray();
                return Api.Json(new JsonObject { ["root"] = root, ["max_depth"] = maxDepth, ["tree"] = new JsonArray(nodes) });
            }
        });
        app.MapPost("/api/v1/generics/search", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            var text = Api.Str(body, "query") ?? Api.Str(body, "search");
            if (string.IsNullOrWhiteSpace(text)) return Api.Invalid("query", "query is required");
            bool? hasProducts = body["has_products"] is JsonValue v && v.TryGetValue<bool>(out var b) ? b : null;
            lock (store.Gate)
            {
                var rows = Filter(store, Generics, text, hasProducts).Select(r => Render(store, Generics, r)).ToList();
                return ItemsPage(rows, Int(body, "page", 1), Int(body, "limit", 20));
            }
        });
    }

    private static void MapKind(WebApplication app, Store store, Kind k)
    {
        var root = $"/api/v1/{k.Table}";
        app.MapGet(root, (HttpRequest request) =>
        {
            var (page, limit) = Api.Paging(request);
            bool? hasProducts = bool.TryParse(request.Query["has_products"], out var b) ? b : null;
            lock (store.Gate)
            {
                var rows = Filter(store, k, request.Query["search"], hasProducts).Select(r => Render(store, k, r));
                if (k == Categories)
                {
                    string? parent = request.Query["parent"];
                    if (parent != null) rows = rows.Where(r => (Api.Str(r, "parent") ?? "") == parent);
                    if (int.TryParse(request.Query["depth"], out var depth)) rows = rows.Where(r => (int)r["depth"]! == depth);
                }

                var list = rows.ToList();
                return k == Generics ? ItemsPage(list, page, limit) : Api.DataPage(list, page, limit);
            }
        });
        app.MapPost(root, async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                if (Problem(store, k, body, null) is { } problem) return Refuse(k, Api.Str(body, k.Key) ?? "", problem);
                var row = Add(store, k, body);
                return Api.Envelope($"{k.Resource} created", new JsonObject { ["id"] = row["id"]!.DeepClone(), [k.Key] = row[k.Key]!.DeepClone() }, 201);
            }
        });
        app.MapPost($"{root}/bulk", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            var items = (body[k.Table] ?? body["items"]) as JsonArray ?? [];
            lock (store.Gate)
            {
                int created = 0, updated = 0;
                var errors = new JsonArray();
                for (var i = 0; i < items.Count; i++)
                {
                    var item = items[i] as JsonObject ?? [];
                    var code = Api.Str(item, k.Key);
                    var existing = code == null ? null : Find(store, k, code);
                    if (Problem(store, k, item, existing) is { } problem)
                    {
                        errors.Add(new JsonObject { ["index"] = i, [k.Key] = code, ["error"] = problem.Message });
                    }
                    else if (existing != null)
                    {
                        Change(existing, k, item);
                        updated++;
                    }
                    else
                    {
                        Add(store, k, item);
                        created++;
                    }
                }

                return Api.Json(new JsonObject
                {
                    ["success"] = errors.Count == 0, ["created"] = created, ["updated"] = updated,
                    ["failed"] = errors.Count, ["errors"] = errors
                });
            }
        });

        IResult Get(string code)
        {
            lock (store.Gate)
            {
                var row = Find(store, k, code);
                return row == null ? Api.NotFound(k.Resource, code) : Api.Json(Render(store, k, row));
            }
        }

        async Task<IResult> Put(string code, HttpRequest request)
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(store, k, code);
                if (row == null) return Api.NotFound(k.Resource, code);
                if (Problem(store, k, body, row) is { } problem) return Refuse(k, code, problem);
                Change(row, k, body);
                return Api.Envelope($"{k.Resource} updated", Render(store, k, row));
            }
        }

        IResult Delete(string code, HttpRequest request)
        {
            var force = request.Query["force"] == "true";
            lock (store.Gate)
            {
                var row = Find(store, k, code);
                if (row == null) return Api.NotFound(k.Resource, code);
                var doomed = new List<JsonObject> { row };
                if (k == Categories)
                {
                    var below = Below(store, code);
                    if (below.Count > 0 && request.Query["cascade"] != "true")
                        return Api.Error(409, "CONFLICT", $"category '{code}' has subcategories; delete with cascade", "category", code);
                    doomed.AddRange(below);
                }

                if (!force && doomed.Any(r => Products(r, k).Count > 0))
                    return Api.Error(409, "CONFLICT", $"{k.Resource} '{code}' has products; delete with force", k.Resource, code);
                store.Table(k.Table).RemoveAll(doomed.Contains);
                return Api.Envelope($"{k.Resource} deleted", new JsonObject { [k.Key] = code, ["deleted"] = doomed.Count });
            }
        }

        foreach (var path in new[] { $"{root}/code/{{code}}", $"{root}/{{code}}" })
        {
            app.MapGet(path, (string code) => Get(code));
            app.MapPut(path, (string code, HttpRequest request) => Put(code, request));
            app.MapDelete(path, (string code, HttpRequest request) => Delete(code, request));
        }

        if (k == Generics) return;
        app.MapPatch($"{root}/code/{{code}}/products", async (string code, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(store, k, code);
                if (row == null) return Api.NotFound(k.Resource, code);
                if ((body[k.Products] ?? body["products"]) is not JsonArray products)
                    return Api.Invalid(k.Products, $"{k.Products} must be a list of product ids");
                Change(row, k, new JsonObject { [k.Products] = products.DeepClone() });
                return Api.Envelope($"{k.Resource} products set", Render(store, k, row));
            }
        });
    }

    private static JsonObject? Find(Store store, Kind k, string code) =>
        store.Table(k.Table).FirstOrDefault(r => Api.Str(r, k.Key) == code);

    private static JsonArray Products(JsonObject row, Kind k) => row[k.Products] as JsonArray ?? [];

    /// <summary>Rows matching a search text (key or names) and the has-products filter.</summary>
    private static List<JsonObject> Filter(Store store, Kind k, string? search, bool? hasProducts) =>
        store.Table(k.Table).Where(r =>
            (string.IsNullOrEmpty(search) || new[] { k.Key, "name_en", "name_ar" }
                .Any(f => Api.Str(r, f)?.Contains(search, StringComparison.OrdinalIgnoreCase) == true)) &&
            (hasProducts == null || Products(r, k).Count > 0 == hasProducts)).ToList();

    /// <summary>Why a body cannot be stored (new when <paramref name="existing"/> is null), or null.</summary>
    private static (int Status, string Field, string Message)? Problem(Store store, Kind k, JsonObject body, JsonObject? existing)
    {
        var code = Api.Str(body, k.Key);
        if (existing == null && string.IsNullOrWhiteSpace(code)) return (400, k.Key, $"{k.Key} is required");
        if (existing == null && Find(store, k, code!) != null) return (409, k.Key, $"{k.Resource} '{code}' already exists");
        var parent = k == Categories ? Api.Str(body, "parent") : null;
        if (string.IsNullOrEmpty(parent)) return null;
        var above = Find(store, k, parent);
        if (above == null) return (400, "parent", $"parent category '{parent}' not found");
        var self = existing == null ? code : Api.Str(existing, k.Key);
        return parent == self || Path(store, above).Contains(self!)
            ? (400, "parent", "a category cannot be placed under itself or its subcategories")
            : null;
    }

    private static IResult Refuse(Kind k, string code, (int Status, string Field, string Message) problem) =>
        problem.Status == 409 ? Api.Conflict(k.Resource, code) : Api.Invalid(problem.Field, problem.Message);

    private static JsonObject Add(Store store, Kind k, JsonObject body)
    {
        var now = Api.Now();
        var row = new JsonObject { ["id"] = Api.NewId(), ["organization_id"] = "org-1", [k.Products] = new JsonArray() };
        Api.Merge(row, body, "id", "organization_id", "created", "updated");
        row["created"] = now;
        row["updated"] = now;
        store.Table(k.Table).Add(row);
        return row;
    }

    private static void Change(JsonObject row, Kind k, JsonObject body)
    {
        Api.Merge(row, body, "id", k.Key, "organization_id", "created", "updated");
        row["updated"] = Api.Now();
    }

    /// <summary>The codes of a category's ancestors, from the top level down.</summary>
    private static List<string> Path(Store store, JsonObject row)
    {
        var path = new List<string>();
        for (var parent = Api.Str(row, "parent"); !string.IsNullOrEmpty(parent) && !path.Contains(parent);)
        {
            path.Insert(0, parent);
            parent = Find(store, Categories, parent) is { } above ? Api.Str(above, "parent") : null;
        }

        return path;
    }

    private static List<JsonObject> Children(Store store, string code) =>
        store.Table(Categories.Table).Where(r => Api.Str(r, "parent") == code).ToList();

    /// <summary>Every category below the one given, at any depth.</summary>
    private static List<JsonObject> Below(Store store, string code) =>
        Children(store, code).SelectMany(c => Below(store, Api.Str(c, "code")!).Prepend(c)).ToList();

    /// <summary>A row as the API returns it, with its product count and, for categories, its place in the tree.</summary>
    private static JsonObject Render(Store store, Kind k, JsonObject row)
    {
        var copy = Api.Copy(row);
        copy[k.Products] = Products(copy, k).DeepClone();
        copy["product_count"] = Products(row, k).Count;
        if (k != Categories) return copy;
        var path = Path(store, row);
        var children = Children(store, Api.Str(row, "code")!).Select(c => (JsonNode)Api.Str(c, "code")!).ToArray();
        copy["parent"] = path.LastOrDefault();
        copy["path"] = new JsonArray(path.Select(p => (JsonNode)p).ToArray());
        copy["depth"] = path.Count;
        copy["children"] = new JsonArray(children);
        copy["child_count"] = children.Length;
        return copy;
    }

    /// <summary>A category and its subcategories, nested down to <paramref name="maxDepth"/> levels.</summary>
    private static JsonObject Node(Store store, JsonObject row, int level, int maxDepth)
    {
        var code = Api.Str(row, "code")!;
        var below = level < maxDepth ? Children(store, code).Select(c => (JsonNode)Node(store, c, level + 1, maxDepth)).ToArray() : [];
        return new JsonObject
        {
            ["id"] = row["id"]!.DeepClone(), ["code"] = code, ["name_en"] = row["name_en"]?.DeepClone(),
            ["name_ar"] = row["name_ar"]?.DeepClone(), ["depth"] = Path(store, row).Count,
            ["product_count"] = Products(row, Categories).Count, ["children"] = new JsonArray(below)
        };
    }

    /// <summary>The list shape of generics: items, page, limit, count, total_count, has_next.</summary>
    private static IResult ItemsPage(List<JsonObject> rows, int page, int limit)
    {
        var items = Api.PageOf(rows, page, limit);
        return Api.Json(new JsonObject
        {
            ["items"] = items, ["page"] = page, ["limit"] = limit, ["count"] = items.Count,
            ["total_count"] = rows.Count, ["has_next"] = page * limit < rows.Count
        });
    }

    private static int Int(JsonObject body, string name, int fallback) =>
        body[name] is JsonValue v && v.TryGetValue<int>(out var i) && i > 0 ? i : fallback;
}
