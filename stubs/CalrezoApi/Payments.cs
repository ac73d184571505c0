// Stand-in API server: Payments endpoints. A plain stand-in: nothing is ever charged, and a payment order
// or paylink reads unpaid until the caller confirms or captures it.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Payments
{
    /// <summary>The providers the stand-in knows; every one is in test mode.</summary>
    private static readonly string[] Providers = ["card", "wallet", "bank_transfer"];

    public static void Map(WebApplication app, Store store)
    {
        app.MapPost("/api/v1/payments/orders", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            if (Amount(body) is not > 0)
            {
                return Api.Invalid("amount", "amount must be a positive number");
            }

            lock (store.Gate)
            {
                var row = new JsonObject { ["id"] = Api.NewId(), ["currency"] = "SAR" };
                Api.Merge(row, body, "id", "status", "paid_at", "created", "updated");
                row["status"] = "unpaid";
                row["paid_at"] = "";
                row["created"] = Api.Now();
                row["updated"] = Api.Str(row, "created");
                store.Table("payment_orders").Add(row);
                return Api.Envelope("Payment order created", Api.Copy(row), 201);
            }
        });
        app.MapGet("/api/v1/payments/orders/{id}", (string id) =>
        {
            lock (store.Gate)
            {
                var row = Find(store, "payment_orders", id);
                return row == null ? Api.NotFound("payment_order", id) : Api.Json(Api.Copy(row));
            }
        });
        app.MapPost("/api/v1/payments/orders/{id}/confirm", (string id) =>
        {
            lock (store.Gate)
            {
                var row = Find(store, "payment_orders", id);
                if (row == null)
                {
                    return Api.NotFound("payment_order", id);
                }

                if (Api.Str(row, "status") != "unpaid")
                {
                    return Api.Error(409, "CONFLICT", $"payment_order '{id}' is already {Api.Str(row, "status")}", "payment_order", id);
                }

                row["status"] = "paid";
                row["paid_at"] = Api.Now();
                row["updated"] = Api.Str(row, "paid_at");
                return Api.Envelope("Payment order confirmed", Api.Copy(row));
            }
        });
        app.MapGet("/api/v1/payments/status", () =>
        {
            lock (store.Gate)
            {
                var orders = store.Table("payment_orders");
                var paid = orders.Count(r => Api.Str(r, "status") == "paid");
                var captured = store.Table("paylinks").Count(r => Api.Str(r, "status") == "captured");
                return Api.Json(new JsonObject
                {
                    ["status"] = paid + captured > 0 ? "paid" : "unpaid",
                    ["orders"] = orders.Count,
                    ["paid_orders"] = paid,
                    ["captured_paylinks"] = captured,
                    ["checked_at"] = Api.IsoNow()
                });
            }
        });

        app.MapGet("/api/v1/providers", () =>
        {
            lock (store.Gate)
            {
                return Api.Json(new JsonObject
                {
                    ["providers"] = new JsonArray(Providers.Select(p => (JsonNode)Config(store, p)).ToArray()),
                    ["count"] = Providers.Length
                });
            }
        });
        app.MapGet("/api/v1/providers/config/{provider}", (string provider) =>
        {
            lock (store.Gate)
            {
                return Providers.Contains(provider) ? Api.Json(Config(store, provider)) : Api.NotFound("provider", provider);
            }
        });

        app.MapGet("/api/v1/providers/paylinks", (HttpRequest request) =>
        {
            var provider = request.Query["provider"].ToString();
            var orgAppId = request.Query["org_app_id"].ToString();
            lock (store.Gate)
            {
                var rows = store.Table("paylinks")
                    .Where(r => (provider.Length == 0 || Api.Str(r, "provider") == provider)
                        && (orgAppId.Length == 0 || Api.Str(r, "org_app_id") == orgAppId))
                    .ToList();
                return Api.Json(new JsonObject { ["data"] = Api.PageOf(rows, 1, int.MaxValue), ["count"] = rows.Count });
            }
        });
        app.MapPost("/api/v1/providers/paylinks", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            var provider = Api.Str(body, "provider");
            if (provider == null || !Providers.Contains(provider))
            {
                return Api.Invalid("provider", $"provider must be one of {string.Join(", ", Providers)}");
            }

            if (Amount(body) is not > 0)
            {
                return Api.Invalid("amount", "amount must be a positive number");
            }

            lock (store.Gate)
            {
                var id = Api.NewId();
                var row = new JsonObject { ["id"] = id, ["currency"] = "SAR", ["org_app_id"] = "" };
                Api.Merge(row, body, "id", "status", "url", "created", "updated");
                row["status"] = "unpaid";
                row["url"] = $"{request.Scheme}://{request.Host}/api/v1/providers/paylinks/{id}";
                row["created"] = Api.Now();
                row["updated"] = Api.Str(row, "created");
                store.Table("paylinks").Add(row);
                return Api.Envelope("Paylink created", Api.Copy(row), 201);
            }
        });
        app.MapGet("/api/v1/providers/paylinks/{id}", (string id) =>
        {
            lock (store.Gate)
            {
                var row = Find(store, "paylinks", id);
                return row == null ? Api.NotFound("paylink", id) : Api.Json(Api.Copy(row));
            }
        });
        app.MapPost("/api/v1/providers/paylinks/{id}/cancel", (string id) => Settle(store, id, "cancelled"));
        app.MapPost("/api/v1/providers/paylinks/{id}/capture", (string id) => Settle(store, id, "captured"));
    }

    private static JsonObject? Find(Store store, string table, string id) =>
        store.Table(table).FirstOrDefault(r => Api.Str(r, "id") == id);

    private static decimal? Amount(JsonObject body) =>
        body["amount"] is JsonValue v && v.TryGetValue<decimal>(out var amount) ? amount : null;

    private static JsonObject Config(Store store, string provider) => new()
    {
        ["provider"] = provider,
        ["enabled"] = true,
        ["mode"] = "test",
        ["currencies"] = new JsonArray("SAR"),
        ["paylinks"] = store.Table("paylinks").Count(r => Api.Str(r, "provider") == provider)
    };

    /// <summary>Moves an unpaid paylink to cancelled or captured; any other paylink is a conflict.</summary>
    private static IResult Settle(Store store, string id, string status)
    {
        lock (store.Gate)
        {
            var row = Find(store, "paylinks", id);
            if (row == null)
            {
                return Api.NotFound("paylink", id);
            }

            if (Api.Str(row, "status") != "unpaid")
            {
                return Api.Error(409, "CONFLICT", $"paylink '{id}' is already {Api.Str(row, "status")}", "paylink", id);
            }

            row["status"] = status;
            row["updated"] = Api.Now();
            return Api.Envelope($"Paylink {status}", Api.Copy(row));
        }
    }
}
