// Stand-in API server: Orders endpoints.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Orders
{
    private const string Org = "org-1";
    private const string Spec = "1.0";
    private static readonly string[] OrderStatuses =
        ["pending", "open", "confirmed", "processing", "prepared", "shipped", "delivered", "completed", "cancelled", "closed", "on_hold"];
    private static readonly string[] PaymentStatuses = ["pending", "processing", "paid", "completed", "failed", "refunded"];
    private static readonly string[] FulfillmentStatuses = ["pending", "processing", "shipped", "delivered", "cancelled"];
    private static readonly string[] SortFields = ["created", "updated", "total_amount", "order_number", "customer_name"];
    private static readonly string[] GroupBys = ["day", "month", "status", "payment_status", "source"];
    private static readonly string[] DocumentTypes = ["label", "invoice"];
    private static readonly string[] Tracking = ["created", "in_transit", "out_for_delivery", "delivered"];

    /// <summary>The carriers an order can ship with: where they deliver (null: anywhere), cash on delivery, price.</summary>
    private static readonly (string Slug, string Name, string[]? Countries, bool Cod, double Base, double PerKg, int Days)[] Carriers =
    [
        ("smsa", "SMSA Express", ["SA"], true, 20, 4, 2),
        ("aramex", "Aramex", ["SA", "AE", "KW", "BH", "EG"], true, 25, 5, 3),
        ("dhl", "DHL Express", null, false, 60, 12, 5)
    ];

    public static void Map(WebApplication app, Store store)
    {
        app.MapPost("/api/v1/orders", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var (row, error) = Create(store, body);
                return error ?? Api.Envelope("Order created",
                    new JsonObject { ["id"] = Api.Str(row!, "id"), ["order_number"] = Api.Str(row!, "order_number") }, 201);
            }
        });

        app.MapGet("/api/v1/orders/{id}", (string id, HttpRequest request) =>
        {
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null) return Api.NotFound("order", id);
                return IsCanonical(request)
                    ? Api.Json(new JsonObject { ["order"] = Canonical(row, Includes(request, "raw")) })
                    : Api.Json(Api.Copy(row));
            }
        });

        app.MapPut("/api/v1/orders/{id}", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null) return Api.NotFound("order", id);
                if (Validate(body) is { } invalid) return invalid;
                if (Duplicate(store, body, row) is { } conflict) return conflict;
                var changed = Change(store, row, body, "id", "order_number", "organization_id", "created", "updated", "logistics");
                return Api.Envelope("Order updated", new JsonObject { ["id"] = id, ["updated"] = Strings(changed) });
            }
        });

        app.MapPatch("/api/v1/orders/{id}/status", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null) return Api.NotFound("order", id);
                var update = new JsonObject();
                foreach (var name in new[] { "order_status", "payment_status", "fulfillment_status", "notes" })
                {
                    if (body[name] != null) update[name] = body[name]!.DeepClone();
                }

                if (update.Count == 0) return Api.Invalid("order_status", "Give order_status, payment_status, fulfillment_status or notes");
                if (Validate(update) is { } invalid) return invalid;
                var changed = Change(store, row, update);
                return Api.Envelope("Order status updated", new JsonObject { ["id"] = id, ["updated"] = Strings(changed) });
            }
        });

        app.MapDelete("/api/v1/orders/{id}", (string id) =>
        {
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null) return Api.NotFound("order", id);
                Delete(store, row);
                return Api.Envelope("Order deleted", new JsonObject { ["id"] = id });
            }
        });

        app.MapGet("/api/v1/orders", (HttpRequest request) =>
        {
            ApiKeyQuery(request);
            var (page, limit) = Api.Paging(request, 50);
            lock (store.Gate)
            {
                var (rows, error) = Filter(store.Table("orders"), request);
                if (error != null) return error;
                var items = rows!.Skip((page - 1) * limit).Take(limit).ToList();
                var pages = (rows!.Count + limit - 1) / limit;
                var pagination = new JsonObject
                {
                    ["page"] = page, ["per_page"] = limit, ["total_items"] = rows.Count, ["total"] = rows.Count,
                    ["total_pages"] = pages, ["has_next"] = page < pages, ["has_prev"] = page > 1
                };
                if (!IsCanonical(request))
                {
                    return Api.Json(new JsonObject
                    {
                        ["orders"] = new JsonArray(items.Select(r => (JsonNode)Api.Copy(r)).ToArray()),
                        ["pagination"] = pagination
                    });
                }

                pagination.Remove("total");
                return Api.Json(new JsonObject
                {
                    ["spec_version"] = Spec,
                    ["organization_id"] = Org,
                    ["orders"] = new JsonArray(items.Select(r => (JsonNode)Canonical(r, Includes(request, "raw"))).ToArray()),
                    ["pagination"] = pagination
                });
            }
        });

        app.MapPost("/api/v1/orders/bulk", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            if (body["orders"] is not JsonArray list || list.Count == 0) return Api.Invalid("orders", "Give a non-empty orders array");
            lock (store.Gate)
            {
                var ids = new JsonArray();
                var errors = new JsonArray();
                for (var i = 0; i < list.Count; i++)
                {
                    if (list[i] is not JsonObject item)
                    {
                        errors.Add(new JsonObject { ["index"] = i, ["error"] = "Not an order object" });
                        continue;
                    }

                    var (row, error) = Create(store, (JsonObject)item.DeepClone());
                    if (row != null) ids.Add(Api.Str(row, "id"));
                    else errors.Add(new JsonObject { ["index"] = i, ["error"] = $"Rejected with status {(error as IStatusCodeHttpResult)?.StatusCode}" });
                }

                return Api.Envelope($"{ids.Count} orders created",
                    new JsonObject { ["created"] = ids.Count, ["failed"] = errors.Count, ["order_ids"] = ids, ["errors"] = errors });
            }
        });

        // The library sends this without a body, so it removes every order held.
        app.MapDelete("/api/v1/orders/bulk", () =>
        {
            lock (store.Gate)
            {
                var rows = store.Table("orders").ToList();
                foreach (var row in rows) Delete(store, row);
                return Api.Envelope($"{rows.Count} orders deleted",
                    new JsonObject { ["deleted"] = rows.Count, ["order_ids"] = Strings(rows.Select(r => Api.Str(r, "id")!)) });
            }
        });

        app.MapPatch("/api/v1/orders/bulk/status", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            if ((body["order_ids"] ?? body["ids"]) is not JsonArray ids || ids.Count == 0) return Api.Invalid("order_ids", "Give a non-empty order_ids array");
            var update = new JsonObject();
            foreach (var name in new[] { "order_status", "payment_status", "fulfillment_status" })
            {
                if (body[name] != null) update[name] = body[name]!.DeepClone();
            }

            if (update.Count == 0) return Api.Invalid("order_status", "Give order_status, payment_status or fulfillment_status");
            if (Validate(update) is { } invalid) return invalid;
            lock (store.Gate)
            {
                var updated = new JsonArray();
                var errors = new JsonArray();
                foreach (var id in ids.Select(n => n?.ToString() ?? ""))
                {
                    if (Find(store, id) is { } row)
                    {
                        Change(store, row, update);
                        updated.Add(id);
                    }
                    else errors.Add(new JsonObject { ["order_id"] = id, ["error"] = "Order not found" });
                }

                return Api.Envelope($"{updated.Count} orders updated",
                    new JsonObject { ["updated"] = updated.Count, ["failed"] = errors.Count, ["order_ids"] = updated, ["errors"] = errors });
            }
        });

        app.MapGet("/api/v1/orders/changes", async (HttpContext ctx) =>
        {
            var query = ctx.Request.Query;
            var limit = int.TryParse(query["limit"], out var l) && l > 0 ? Math.Min(l, 1000) : 100;
            var wait = int.TryParse(query["wait"], out var w) && w > 0 ? Math.Min(w, 25) : 0;
            var tag = ctx.Request.Headers.IfNoneMatch.ToString().Replace("W/", "").Trim('"', ' ');
            long after;
            string? since = query["since"];
            lock (store.Gate)
            {
                after = store.Table("order_events").Count;
            }

            if (!string.IsNullOrEmpty(query["cursor"]))
            {
                if (!long.TryParse(query["cursor"], out after) || after < 0) return Api.Invalid("cursor", "Unknown cursor");
                since = null;
            }
            else if (since != null)
            {
                if (!TryDate(since, out var from)) return Api.Invalid("since", "since must be a date");
                lock (store.Gate)
                {
                    after = store.Table("order_events").Count(e => Date(e, "occurred_at") < from);
                }
            }

            // Long-polls up to the bounded wait for the first event after the start.
            var until = DateTime.UtcNow.AddSeconds(wait);
            while (true)
            {
                lock (store.Gate)
                {
                    var events = store.Table("order_events");
                    if (events.Count > after || DateTime.UtcNow >= until)
                    {
                        if (events.Count <= after && tag.Length > 0 && tag == after.ToString(CultureInfo.InvariantCulture))
                        {
                            return Results.StatusCode(304);
                        }

                        var page = events.Skip((int)Math.Min(after, events.Count)).Take(limit).Select(e => (JsonNode)Event(e, query["include"])).ToArray();
                        return Api.Json(new JsonObject
                        {
                            ["spec_version"] = Spec,
                            ["organization_id"] = Org,
                            ["cursor"] = (after + page.Length).ToString(CultureInfo.InvariantCulture),
                            ["has_more"] = events.Count > after + page.Length,
                            ["poll_after_ms"] = 1000,
                            ["changes"] = new JsonArray(page)
                        });
                    }
                }

                try
                {
                    await Task.Delay(50, ctx.RequestAborted);
                }
                catch (OperationCanceledException)
                {
                    return Results.Empty;
                }
            }
        });

        app.MapGet("/api/v1/orders-dashboard", () =>
        {
            lock (store.Gate)
            {
                var rows = store.Table("orders");
                var summary = Summary(rows);
                summary["recent_orders"] = new JsonArray(rows.AsEnumerable().Reverse().Take(5).Select(r => (JsonNode)Api.Copy(r)).ToArray());
                summary["generated_at"] = Api.Now();
                return Api.Json(summary);
            }
        });

        app.MapGet("/api/v1/orders-dashboard/export", () =>
        {
            lock (store.Gate)
            {
                var summary = Summary(store.Table("orders"));
                var csv = new StringBuilder("metric,value\n");
                foreach (var (key, value) in summary)
                {
                    if (value is JsonObject counts)
                    {
                        foreach (var (name, count) in counts) csv.Append($"{key}.{name},{count}\n");
                    }
                    else csv.Append($"{key},{value}\n");
                }

                return Results.Text(csv.ToString(), "text/csv");
            }
        });

        app.MapGet("/api/v1/orders/analytics/summary", (HttpRequest request) =>
        {
            var groupBy = request.Query["group_by"].ToString() is { Length: > 0 } g ? g : "day";
            if (!GroupBys.Contains(groupBy)) return Api.Invalid("group_by", $"group_by must be one of {string.Join(", ", GroupBys)}");
            DateTime from = DateTime.MinValue, to = DateTime.MaxValue;
            if (!string.IsNullOrEmpty(request.Query["from"]) && !TryDate(request.Query["from"]!, out from)) return Api.Invalid("from", "from must be a date");
            if (!string.IsNullOrEmpty(request.Query["to"]) && !TryDate(request.Query["to"]!, out to, endOfDay: true)) return Api.Invalid("to", "to must be a date");
            lock (store.Gate)
            {
                var rows = store.Table("orders").Where(r => Date(r, "created") >= from && Date(r, "created") < to).ToList();
                var summary = Summary(rows);
                summary["from"] = request.Query["from"].ToString();
                summary["to"] = request.Query["to"].ToString();
                summary["group_by"] = groupBy;
                summary["groups"] = new JsonArray(rows
                    .GroupBy(r => groupBy switch
                    {
                        "day" => Date(r, "created").ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                        "month" => Date(r, "created").ToString("yyyy-MM", CultureInfo.InvariantCulture),
                        "status" => Api.Str(r, "order_status") ?? "",
                        _ => Api.Str(r, groupBy) ?? ""
                    })
                    .OrderBy(x => x.Key, StringComparer.Ordinal)
                    .Select(x => (JsonNode)new JsonObject { ["key"] = x.Key, ["orders"] = x.Count(), ["revenue"] = Math.Round(x.Sum(r => Num(r, "total_amount")), 2) })
                    .ToArray());
                return Api.Json(summary);
            }
        });

        app.MapGet("/api/v1/orders/export", (HttpRequest request) =>
        {
            var days = int.TryParse(request.Query["days"], out var d) ? d : 30;
            if (days <= 0) return Api.Invalid("days", "days must be positive");
            lock (store.Gate)
            {
                var since = DateTime.UtcNow.AddDays(-days);
                var csv = new StringBuilder("id,order_number,created,order_status,payment_status,customer_name,total_amount,currency\n");
                foreach (var r in store.Table("orders").Where(r => Date(r, "created") >= since))
                {
                    csv.Append(string.Join(',', new[] { "id", "order_number", "created", "order_status", "payment_status", "customer_name", "total_amount", "currency" }
                        .Select(f => Api.Csv(Api.Str(r, f))))).Append('\n');
                }

                return Results.Text(csv.ToString(), "text/csv");
            }
        });

        app.MapGet("/api/v1/orders/export/detailed", () =>
        {
            lock (store.Gate)
            {
                var csv = new StringBuilder("order_id,order_number,sku_id,product_id,name,quantity,price,line_total\n");
                foreach (var r in store.Table("orders"))
                {
                    foreach (var p in (r["products"] as JsonArray ?? []).OfType<JsonObject>())
                    {
                        csv.Append(string.Join(',', Api.Csv(Api.Str(r, "id")), Api.Csv(Api.Str(r, "order_number")), Api.Csv(Api.Str(p, "sku_id")),
                            Api.Csv(Api.Str(p, "product_id")), Api.Csv(Api.Str(p, "name")), Num(p, "quantity").ToString(CultureInfo.InvariantCulture),
                            Num(p, "price").ToString(CultureInfo.InvariantCulture),
                            (Num(p, "quantity") * Num(p, "price")).ToString(CultureInfo.InvariantCulture))).Append('\n');
                    }
                }

                return Results.Text(csv.ToString(), "text/csv");
            }
        });

        app.MapGet("/api/v1/orders/export/summary", () =>
        {
            lock (store.Gate)
            {
                var summary = Summary(store.Table("orders"));
                summary["generated_at"] = Api.Now();
                return Api.Json(summary);
            }
        });

        app.MapPatch("/api/v1/orders/{id}/logistics", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null) return Api.NotFound("order", id);
                if (body.Count == 0) return Api.Invalid("logistics", "Nothing to update");
                var logistics = row["logistics"] is JsonObject current ? Api.Copy(current) : [];
                Api.Merge(logistics, body);
                Change(store, row, new JsonObject { ["logistics"] = logistics });
                return Api.Envelope("Logistics updated", new JsonObject { ["id"] = id, ["logistics"] = logistics.DeepClone() });
            }
        });

        app.MapGet("/api/v1/orders/{id}/shipping-apps", (string id) =>
        {
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null) return Api.NotFound("order", id);
                var apps = Carriers.Select(c => (JsonNode)new JsonObject
                {
                    ["slug"] = c.Slug, ["name"] = c.Name, ["cash_on_delivery"] = c.Cod,
                    ["available"] = Unavailable(row, c) == null, ["reason"] = Unavailable(row, c) ?? ""
                }).ToArray();
                return Api.Json(new JsonObject { ["order_id"] = id, ["apps"] = new JsonArray(apps) });
            }
        });

        app.MapPost("/api/v1/orders/{id}/shipping-rates", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null) return Api.NotFound("order", id);
                var weight = body["weight_kg"] == null ? Weight(row) : Num(body, "weight_kg");
                if (weight <= 0) return Api.Invalid("weight_kg", "weight_kg must be positive");
                var slug = Api.Str(body, "app_slug");
                var rates = Carriers.Where(c => (slug == null || c.Slug == slug) && Unavailable(row, c) == null)
                    .Select(c => (JsonNode)new JsonObject
                    {
                        ["app_slug"] = c.Slug, ["name"] = c.Name, ["price"] = Price(c, weight),
                        ["currency"] = Api.Str(row, "currency") ?? "SAR", ["estimated_days"] = c.Days
                    }).ToArray();
                return Api.Json(new JsonObject { ["order_id"] = id, ["weight_kg"] = weight, ["rates"] = new JsonArray(rates) });
            }
        });

        app.MapGet("/api/v1/orders/{id}/shipments", (string id) =>
        {
            lock (store.Gate)
            {
                if (Find(store, id) == null) return Api.NotFound("order", id);
                var rows = store.Table("shipments").Where(s => Api.Str(s, "order_id") == id).ToList();
                return Api.Json(new JsonObject
                {
                    ["order_id"] = id, ["count"] = rows.Count,
                    ["shipments"] = new JsonArray(rows.Select(s => (JsonNode)Api.Copy(s)).ToArray())
                });
            }
        });

        app.MapPost("/api/v1/orders/{id}/shipments", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null) return Api.NotFound("order", id);
                var slug = Api.Str(body, "app_slug") ?? Api.Str(body, "carrier");
                if (string.IsNullOrEmpty(slug)) return Api.Invalid("app_slug", "app_slug is required");
                var carrier = Carriers.FirstOrDefault(c => c.Slug == slug);
                if (carrier.Slug == null) return Api.Invalid("app_slug", $"Unknown shipping app '{slug}'");
                if (Unavailable(row, carrier) is { } reason) return Api.Invalid("app_slug", reason);
                var weight = body["weight_kg"] == null ? Weight(row) : Num(body, "weight_kg");
                if (weight <= 0) return Api.Invalid("weight_kg", "weight_kg must be positive");
                var now = Api.Now();
                var shipment = new JsonObject
                {
                    ["id"] = Api.NewId(), ["order_id"] = id, ["app_slug"] = carrier.Slug, ["carrier_name"] = carrier.Name,
                    ["status"] = "created", ["tracking_number"] = Api.NewId(12).ToUpperInvariant(), ["weight_kg"] = weight,
                    ["price"] = Price(carrier, weight), ["currency"] = Api.Str(row, "currency") ?? "SAR",
                    ["reference"] = Api.Str(body, "reference") ?? "", ["documents"] = new JsonArray(),
                    ["tracking"] = new JsonArray(new JsonObject { ["status"] = "created", ["at"] = now }),
                    ["created"] = now, ["updated"] = now
                };
                store.Table("shipments").Add(shipment);
                return Api.Envelope("Shipment created", Api.Copy(shipment), 201);
            }
        });

        app.MapPost("/api/v1/orders/{id}/shipments/{shipmentId}/cancel", async (string id, string shipmentId, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            return Shipment(store, id, shipmentId, s =>
            {
                if (Api.Str(s, "status") is "cancelled" or "delivered")
                    return Api.Error(409, "CONFLICT", $"Shipment is already {Api.Str(s, "status")}", "shipment", shipmentId);
                s["cancel_reason"] = Api.Str(body, "reason") ?? "";
                Track(s, "cancelled");
                return Api.Envelope("Shipment cancelled", Api.Copy(s));
            });
        });

        app.MapPost("/api/v1/orders/{id}/shipments/{shipmentId}/confirm-absent", (string id, string shipmentId) =>
            Shipment(store, id, shipmentId, s =>
            {
                if (Api.Str(s, "status") is "cancelled" or "delivered" or "recipient_absent")
                    return Api.Error(409, "CONFLICT", $"Shipment is already {Api.Str(s, "status")}", "shipment", shipmentId);
                Track(s, "recipient_absent");
                return Api.Envelope("Recipient absence confirmed", Api.Copy(s));
            }));

        app.MapPost("/api/v1/orders/{id}/shipments/{shipmentId}/documents", async (string id, string shipmentId, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            var types = body["types"] is JsonArray t ? t.Select(n => n?.ToString() ?? "").ToList() : ["label"];
            if (types.FirstOrDefault(x => !DocumentTypes.Contains(x)) is { } bad) return Api.Invalid("types", $"Unknown document type '{bad}'");
            return Shipment(store, id, shipmentId, s =>
            {
                if (Api.Str(s, "status") == "cancelled")
                    return Api.Error(409, "CONFLICT", "Shipment is cancelled", "shipment", shipmentId);
                var documents = new JsonArray(types.Select(type => (JsonNode)new JsonObject
                {
                    ["type"] = type, ["format"] = "txt", ["file_name"] = $"{type}-{Api.Str(s, "tracking_number")}.txt",
                    ["content_base64"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(
                        $"{type} for order {id}, shipment {shipmentId}, {Api.Str(s, "carrier_name")} tracking {Api.Str(s, "tracking_number")}")),
                    ["created"] = Api.Now()
                }).ToArray());
                s["documents"] = documents.DeepClone();
                s["updated"] = Api.Now();
                return Api.Json(new JsonObject { ["shipment_id"] = shipmentId, ["documents"] = documents });
            });
        });

        app.MapPost("/api/v1/orders/{id}/shipments/{shipmentId}/refresh", (string id, string shipmentId) =>
            Shipment(store, id, shipmentId, s =>
            {
                // Each refresh moves a live shipment one step along its tracking.
                var step = Array.IndexOf(Tracking, Api.Str(s, "status"));
                if (step >= 0 && step < Tracking.Length - 1) Track(s, Tracking[step + 1]);
                s["refreshed_at"] = Api.Now();
                return Api.Envelope("Shipment refreshed", Api.Copy(s));
            }));
    }

    private static JsonObject? Find(Store store, string id) =>
        store.Table("orders").FirstOrDefault(r => Api.Str(r, "id") == id);

    private static (JsonObject? Row, IResult? Error) Create(Store store, JsonObject body)
    {
        if (Validate(body) is { } invalid) return (null, invalid);
        if (Duplicate(store, body, null) is { } conflict) return (null, conflict);
        var number = 1001 + store.Table("order_events").Count(e => Api.Str(e, "change") == "created");
        var row = new JsonObject();
        Api.Merge(row, body, "id", "order_number", "organization_id", "created", "updated", "logistics");
        row["id"] = Api.NewId();
        row["order_number"] = $"ORD-{number}";
        row["organization_id"] = Org;
        foreach (var (name, value) in new[] { ("order_status", "pending"), ("payment_status", "pending"), ("fulfillment_status", "pending"), ("currency", "SAR"), ("source", "api") })
        {
            row[name] ??= value;
        }

        row["created"] = Api.Now();
        row["updated"] = Api.Str(row, "created");
        store.Table("orders").Add(row);
        Append(store, "created", row, [], null);
        return (row, null);
    }

    private static IResult? Validate(JsonObject body)
    {
        foreach (var (name, allowed) in new[] { ("order_status", OrderStatuses), ("payment_status", PaymentStatuses), ("fulfillment_status", FulfillmentStatuses) })
        {
            if (body[name] != null && !allowed.Contains(Api.Str(body, name)))
                return Api.Invalid(name, $"{name} must be one of {string.Join(", ", allowed)}");
        }

        if (body["total_amount"] != null && Num(body, "total_amount") < 0) return Api.Invalid("total_amount", "total_amount cannot be negative");
        if (body["products"] is JsonArray products && products.OfType<JsonObject>().Any(p => Num(p, "quantity") < 1))
            return Api.Invalid("products", "Each product needs a quantity of at least 1");
        return null;
    }

    /// <summary>An order from the same source with the same transaction id already exists.</summary>
    private static IResult? Duplicate(Store store, JsonObject body, JsonObject? self)
    {
        var transaction = Api.Str(body, "source_transaction_id");
        if (string.IsNullOrEmpty(transaction)) return null;
        var source = Api.Str(body, "source") ?? "api";
        return store.Table("orders").Any(r => r != self && Api.Str(r, "source_transaction_id") == transaction && (Api.Str(r, "source") ?? "api") == source)
            ? Api.Conflict("order", transaction)
            : null;
    }

    /// <summary>Applies the changed fields to the order and records the change in the feed.</summary>
    private static List<string> Change(Store store, JsonObject row, JsonObject body, params string[] except)
    {
        var before = Api.Copy(row);
        var changed = body.Where(p => !except.Contains(p.Key) && !JsonNode.DeepEquals(p.Value, row[p.Key])).Select(p => p.Key).ToList();
        if (changed.Count == 0) return changed;
        foreach (var name in changed) row[name] = body[name]?.DeepClone();
        row["updated"] = Api.Now();
        var statuses = new[] { "order_status", "payment_status", "fulfillment_status" };
        Append(store, changed.All(statuses.Append("notes").Contains) ? "status_changed" : "updated", row, changed, before);
        return changed;
    }

    private static void Delete(Store store, JsonObject row)
    {
        var id = Api.Str(row, "id");
        store.Table("orders").Remove(row);
        store.Table("shipments").RemoveAll(s => Api.Str(s, "order_id") == id);
        Append(store, "deleted", row, [], null);
    }

    private static void Append(Store store, string change, JsonObject row, List<string> changed, JsonObject? before)
    {
        var events = store.Table("order_events");
        var e = new JsonObject
        {
            ["spec_version"] = Spec, ["id"] = Api.NewId(), ["type"] = $"order.{change}", ["occurred_at"] = Api.Now(),
            ["organization_id"] = Org, ["cursor"] = (events.Count + 1).ToString(CultureInfo.InvariantCulture),
            ["order_id"] = Api.Str(row, "id"), ["change"] = change, ["changed_fields"] = Strings(changed)
        };
        if (before != null && changed.Contains("order_status"))
        {
            e["status_from"] = Api.Str(before, "order_status");
            e["status_to"] = Api.Str(row, "order_status");
        }

        if (before != null && changed.Contains("payment_status"))
        {
            e["payment_status_from"] = Api.Str(before, "payment_status");
            e["payment_status_to"] = Api.Str(row, "payment_status");
        }

        e["order"] = Canonical(row, true);
        events.Add(e);
    }

    /// <summary>An event as served: the order snapshot only with include=order, its raw payload only with include=raw.</summary>
    private static JsonObject Event(JsonObject e, string? include)
    {
        var copy = Api.Copy(e);
        var parts = (include ?? "").Split(',', StringSplitOptions.TrimEntries);
        if (!parts.Contains("order")) copy.Remove("order");
        else if (!parts.Contains("raw")) ((JsonObject)copy["order"]!).Remove("raw");
        return copy;
    }

    /// <summary>The order in the canonical protocol shape.</summary>
    private static JsonObject Canonical(JsonObject r, bool raw)
    {
        string S(string name) => Api.Str(r, name) ?? "";
        var lines = (r["products"] as JsonArray ?? []).OfType<JsonObject>().Select(p => new JsonObject
        {
            ["product_id"] = Api.Str(p, "product_id") ?? "", ["sku_id"] = Api.Str(p, "sku_id") ?? "", ["name"] = Api.Str(p, "name") ?? "",
            ["quantity"] = Num(p, "quantity"), ["unit_price"] = Num(p, "price"), ["total"] = Math.Round(Num(p, "quantity") * Num(p, "price"), 2)
        }).ToList();
        var logistics = r["logistics"] as JsonObject;
        var order = new JsonObject
        {
            ["id"] = S("id"), ["organization_id"] = S("organization_id"),
            ["channel"] = new JsonObject
            {
                ["app_slug"] = S("source"), ["app_name"] = S("source"), ["family"] = S("source") == "api" ? "api" : "marketplace",
                ["kind"] = S("source") == "api" ? "direct" : "channel", ["install_id"] = "", ["account"] = "", ["source"] = S("source")
            },
            ["external"] = new JsonObject
            {
                ["order_id"] = S("source_transaction_id"), ["reference"] = S("source_reference"), ["code"] = S("order_number"), ["placed_at"] = S("source_time_stamp")
            },
            ["status"] = S("order_status"), ["status_raw"] = S("order_status"),
            ["payment"] = new JsonObject { ["status"] = S("payment_status"), ["status_raw"] = S("payment_status"), ["method"] = S("payment_method") },
            ["fulfillment"] = new JsonObject
            {
                ["method"] = S("fulfillment_method"), ["method_raw"] = S("fulfillment_method"), ["status"] = S("fulfillment_status"),
                ["status_raw"] = S("fulfillment_status"), ["is_preorder"] = false, ["branch_id"] = S("destination"),
                ["branch_reference"] = S("destination_reference"), ["store_name"] = "",
                ["shipping_address"] = r["shipping_address"]?.DeepClone() ?? new JsonObject(),
                ["receiver"] = new JsonObject { ["name"] = S("receiver_name"), ["phone"] = S("receiver_phone"), ["email"] = "" },
                ["promised_for"] = "", ["dispatch_routing"] = logistics?["dispatch_routing"]?.DeepClone(), ["shipping"] = logistics?.DeepClone()
            },
            ["customer"] = new JsonObject { ["name"] = S("customer_name"), ["phone"] = S("customer_phone"), ["email"] = S("customer_email") },
            ["amounts"] = new JsonObject
            {
                ["currency"] = S("currency"), ["subtotal"] = Math.Round(lines.Sum(l => Num(l, "total")), 2), ["discounts"] = Num(r, "discounts_amount"),
                ["vat"] = Num(r, "vat_amount"), ["delivery_fee"] = 0, ["service_fee"] = 0, ["total"] = Num(r, "total_amount")
            },
            ["lines"] = new JsonArray(lines.Select(l => (JsonNode)l).ToArray()),
            ["skus"] = r["skus"]?.DeepClone() ?? new JsonArray(),
            ["comment"] = S("notes"), ["created_at"] = S("created"), ["updated_at"] = S("updated")
        };
        if (raw) order["raw"] = r["raw_payload"]?.DeepClone();
        return order;
    }

    /// <summary>Reads the API-key order service's date_from, date_to, sort_by and sort_order as the names above.</summary>
    private static void ApiKeyQuery(HttpRequest request)
    {
        var q = request.Query.ToDictionary(p => p.Key, p => p.Value);
        foreach (var (name, same) in new[] { ("date_from", "from"), ("date_to", "to") })
            if (q.Remove(name, out var value)) q[same] = value;
        if (q.Remove("sort_by", out var by)) q["sort"] = (q.Remove("sort_order", out var order) && order == "desc" ? "-" : "") + by;
        request.Query = new QueryCollection(q);
    }

    private static (List<JsonObject>? Rows, IResult? Error) Filter(List<JsonObject> all, HttpRequest request)
    {
        var q = request.Query;
        IEnumerable<JsonObject> rows = all;
        foreach (var (param, field) in new[] { ("status", "order_status"), ("payment_status", "payment_status"), ("fulfillment_status", "fulfillment_status"), ("source", "source"), ("currency", "currency"), ("external_order_id", "source_transaction_id") })
        {
            if (!string.IsNullOrEmpty(q[param])) rows = rows.Where(r => string.Equals(Api.Str(r, field), q[param], StringComparison.OrdinalIgnoreCase));
        }

        if (!string.IsNullOrEmpty(q["customer_email"])) rows = rows.Where(r => string.Equals(Api.Str(r, "customer_email"), q["customer_email"], StringComparison.OrdinalIgnoreCase));
        if (!string.IsNullOrEmpty(q["from"]))
        {
            if (!TryDate(q["from"]!, out var from)) return (null, Api.Invalid("from", "from must be a date"));
            rows = rows.Where(r => Date(r, "created") >= from);
        }

        if (!string.IsNullOrEmpty(q["to"]))
        {
            if (!TryDate(q["to"]!, out var to, endOfDay: true)) return (null, Api.Invalid("to", "to must be a date"));
            rows = rows.Where(r => Date(r, "created") < to);
        }

        if (!string.IsNullOrEmpty(q["search"]))
        {
            var term = q["search"].ToString();
            rows = rows.Where(r => new[] { "id", "order_number", "customer_name", "customer_email", "customer_phone", "source_reference", "source_transaction_id" }
                .Any(f => Api.Str(r, f)?.Contains(term, StringComparison.OrdinalIgnoreCase) == true));
        }

        foreach (var (param, above) in new[] { ("min_amount", true), ("max_amount", false) })
        {
            if (string.IsNullOrEmpty(q[param])) continue;
            if (!double.TryParse(q[param], NumberStyles.Float, CultureInfo.InvariantCulture, out var amount)) return (null, Api.Invalid(param, $"{param} must be a number"));
            rows = rows.Where(r => above ? Num(r, "total_amount") >= amount : Num(r, "total_amount") <= amount);
        }

        var sort = q["sort"].ToString() is { Length: > 0 } s ? s : "-created";
        var field2 = sort.TrimStart('-', '+');
        if (!SortFields.Contains(field2)) return (null, Api.Invalid("sort", $"sort must be one of {string.Join(", ", SortFields)}"));
        var sorted = field2 == "total_amount" ? rows.OrderBy(r => Num(r, field2)).ToList() : rows.OrderBy(r => Api.Str(r, field2) ?? "", StringComparer.Ordinal).ToList();
        if (sort.StartsWith('-')) sorted.Reverse();
        return (sorted, null);
    }

    /// <summary>Counts and revenue of the given orders.</summary>
    private static JsonObject Summary(IReadOnlyCollection<JsonObject> rows)
    {
        JsonObject Counts(string field) => new(rows.GroupBy(r => Api.Str(r, field) ?? "").OrderBy(g => g.Key, StringComparer.Ordinal)
            .Select(g => KeyValuePair.Create(g.Key, (JsonNode?)g.Count())));
        var revenue = Math.Round(rows.Where(r => Api.Str(r, "order_status") != "cancelled").Sum(r => Num(r, "total_amount")), 2);
        var counted = rows.Count(r => Api.Str(r, "order_status") != "cancelled");
        return new JsonObject
        {
            ["total_orders"] = rows.Count,
            ["total_revenue"] = revenue,
            ["average_order_value"] = counted == 0 ? 0 : Math.Round(revenue / counted, 2),
            ["by_status"] = Counts("order_status"),
            ["by_payment_status"] = Counts("payment_status"),
            ["by_source"] = Counts("source")
        };
    }

    /// <summary>Runs the action on a shipment of the order, or answers 404.</summary>
    private static IResult Shipment(Store store, string id, string shipmentId, Func<JsonObject, IResult> action)
    {
        lock (store.Gate)
        {
            if (Find(store, id) == null) return Api.NotFound("order", id);
            var shipment = store.Table("shipments").FirstOrDefault(s => Api.Str(s, "id") == shipmentId && Api.Str(s, "order_id") == id);
            return shipment == null ? Api.NotFound("shipment", shipmentId) : action(shipment);
        }
    }

    private static void Track(JsonObject shipment, string status)
    {
        var now = Api.Now();
        shipment["status"] = status;
        shipment["updated"] = now;
        ((JsonArray)shipment["tracking"]!).Add(new JsonObject { ["status"] = status, ["at"] = now });
    }

    /// <summary>Why the carrier cannot take the order, or null when it can.</summary>
    private static string? Unavailable(JsonObject order, (string Slug, string Name, string[]? Countries, bool Cod, double Base, double PerKg, int Days) carrier)
    {
        if (Api.Str(order, "fulfillment_method") is "pickup") return "The order is picked up";
        var country = (order["shipping_address"] as JsonObject is { } address ? Api.Str(address, "country") : null)?.ToUpperInvariant() ?? "SA";
        if (carrier.Countries != null && !carrier.Countries.Contains(country)) return $"{carrier.Name} does not deliver to {country}";
        var unpaid = Api.Str(order, "payment_method") == "cash" && Api.Str(order, "payment_status") is not ("paid" or "completed");
        return unpaid && !carrier.Cod ? $"{carrier.Name} does not collect cash on delivery" : null;
    }

    /// <summary>Half a kilogram per item, at least half a kilogram.</summary>
    private static double Weight(JsonObject order) =>
        Math.Max(0.5, (order["products"] as JsonArray ?? []).OfType<JsonObject>().Sum(p => Num(p, "quantity")) * 0.5);

    private static double Price((string Slug, string Name, string[]? Countries, bool Cod, double Base, double PerKg, int Days) carrier, double weight) =>
        Math.Round(carrier.Base + carrier.PerKg * Math.Ceiling(weight), 2);

    private static bool IsCanonical(HttpRequest request) => request.Query["format"] == "canonical";

    private static bool Includes(HttpRequest request, string part) =>
        request.Query["include"].ToString().Split(',', StringSplitOptions.TrimEntries).Contains(part);

    private static double Num(JsonObject row, string name) =>
        row[name] is JsonValue v && (v.TryGetValue<double>(out var d) ||
            double.TryParse(v.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) ? d : 0;

    private static DateTime Date(JsonObject row, string name) =>
        TryDate(Api.Str(row, name) ?? "", out var d) ? d : DateTime.MinValue;

    /// <summary>Parses a date as UTC; with endOfDay, a bare day means the end of that day.</summary>
    private static bool TryDate(string text, out DateTime date, bool endOfDay = false)
    {
        var ok = DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date);
        if (ok && endOfDay && text.Length == 10) date = date.AddDays(1);
        return ok;
    }

    private static JsonArray Strings(IEnumerable<string> values) => new(values.Select(v => (JsonNode?)v).ToArray());
}
