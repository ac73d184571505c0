// Stand-in API server: Webhooks endpoints. Nothing is sent anywhere: a delivery is a record in the store.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Webhooks
{
    private const string Root = "/api/v1/webhook-subscriptions";

    public static void Map(WebApplication app, Store store)
    {
        app.MapGet(Root, () =>
        {
            lock (store.Gate)
            {
                var rows = store.Table("webhook_subscriptions");
                return Api.Json(new JsonObject { ["data"] = Api.PageOf(rows, 1, int.MaxValue), ["count"] = rows.Count });
            }
        });
        app.MapPost(Root, async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            var url = Api.Str(body, "url");
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                return Api.Invalid("url", "url must be an absolute http or https address");
            }

            lock (store.Gate)
            {
                var rows = store.Table("webhook_subscriptions");
                if (rows.Any(r => Api.Str(r, "url") == url))
                {
                    return Api.Conflict("webhook_subscription", url!);
                }

                var row = new JsonObject { ["id"] = Api.NewId(), ["events"] = new JsonArray("*"), ["active"] = true, ["description"] = "" };
                Api.Merge(row, body, "id", "secret", "created", "updated");
                row["secret"] = NewSecret();
                row["created"] = Api.Now();
                row["updated"] = Api.Str(row, "created");
                rows.Add(row);
                return Api.Envelope("Webhook subscription created", Api.Copy(row), 201);
            }
        });
        app.MapGet(Root + "/{id}", (string id) =>
        {
            lock (store.Gate)
            {
                var row = Find(store, id);
                return row == null ? Api.NotFound("webhook_subscription", id) : Api.Json(Api.Copy(row));
            }
        });
        app.MapPatch(Root + "/{id}", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null)
                {
                    return Api.NotFound("webhook_subscription", id);
                }

                Api.Merge(row, body, "id", "secret", "created", "updated");
                row["updated"] = Api.Now();
                return Api.Envelope("Webhook subscription updated", Api.Copy(row));
            }
        });
        app.MapDelete(Root + "/{id}", (string id) =>
        {
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null)
                {
                    return Api.NotFound("webhook_subscription", id);
                }

                store.Table("webhook_subscriptions").Remove(row);
                store.Table("webhook_deliveries").RemoveAll(d => Api.Str(d, "subscription_id") == id);
                return Api.Envelope("Webhook subscription deleted", new JsonObject { ["id"] = id });
            }
        });
        app.MapPost(Root + "/{id}/test", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null)
                {
                    return Api.NotFound("webhook_subscription", id);
                }

                var payload = body["payload"]?.DeepClone() ?? new JsonObject { ["test"] = true };
                return Api.Envelope("Test event recorded", Record(store, row, Api.Str(body, "event") ?? "webhook.test", payload, null));
            }
        });
        app.MapGet(Root + "/{id}/deliveries", (string id, HttpRequest request) =>
        {
            var status = request.Query["status"].ToString();
            var (_, limit) = Api.Paging(request, 50);
            lock (store.Gate)
            {
                if (Find(store, id) == null)
                {
                    return Api.NotFound("webhook_subscription", id);
                }

                var rows = store.Table("webhook_deliveries")
                    .Where(d => Api.Str(d, "subscription_id") == id && (status.Length == 0 || Api.Str(d, "status") == status))
                    .ToList();
                var data = Api.PageOf(rows, 1, limit);
                return Api.Json(new JsonObject { ["data"] = data, ["count"] = data.Count, ["total_count"] = rows.Count });
            }
        });
        app.MapPost(Root + "/{id}/deliveries/{deliveryId}/replay", (string id, string deliveryId) =>
        {
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null)
                {
                    return Api.NotFound("webhook_subscription", id);
                }

                var original = store.Table("webhook_deliveries")
                    .FirstOrDefault(d => Api.Str(d, "id") == deliveryId && Api.Str(d, "subscription_id") == id);
                if (original == null)
                {
                    return Api.NotFound("webhook_delivery", deliveryId);
                }

                var replay = Record(store, row, Api.Str(original, "event")!, original["payload"]?.DeepClone(), deliveryId);
                return Api.Envelope("Delivery replayed", replay);
            }
        });
        app.MapPost(Root + "/{id}/rotate-secret", (string id) =>
        {
            lock (store.Gate)
            {
                var row = Find(store, id);
                if (row == null)
                {
                    return Api.NotFound("webhook_subscription", id);
                }

                row["secret"] = NewSecret();
                row["updated"] = Api.Now();
                return Api.Envelope("Secret rotated", new JsonObject { ["id"] = id, ["secret"] = Api.Str(row, "secret"), ["rotated_at"] = row["updated"]!.DeepClone() });
            }
        });
    }

    private static JsonObject? Find(Store store, string id) =>
        store.Table("webhook_subscriptions").FirstOrDefault(r => Api.Str(r, "id") == id);

    private static string NewSecret() => "whsec_" + Api.NewId(32);

    /// <summary>Records a delivery of an event; an inactive subscription's delivery is recorded as skipped.</summary>
    private static JsonObject Record(Store store, JsonObject subscription, string eventType, JsonNode? payload, string? replayOf)
    {
        var active = subscription["active"] is JsonValue v && v.TryGetValue<bool>(out var a) && a;
        var delivery = new JsonObject
        {
            ["id"] = Api.NewId(),
            ["subscription_id"] = Api.Str(subscription, "id"),
            ["event"] = eventType,
            ["url"] = Api.Str(subscription, "url"),
            ["status"] = active ? "pending" : "skipped",
            ["payload"] = payload,
            ["replay_of"] = replayOf ?? "",
            ["created"] = Api.Now()
        };
        store.Table("webhook_deliveries").Add(delivery);
        return Api.Copy(delivery);
    }
}
