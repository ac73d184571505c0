/*
 * Exercises the public API's webhook subscription endpoints through a client connected to a server
 * that each test starts fresh, so subscriptions and deliveries never leak between tests. The tests
 * cover create, list, read, patch, delete, test events, delivery listing, replay and secret
 * rotation. SubscribeAsync and Ids read ids out of the JSON envelopes: created items sit under
 * "data", and lists hold a "data" array. Each failure is checked by the typed exception the client
 * raises: validation, conflict or not-found.
 */
using System.Text.Json;
using ObleNia.Exceptions;
using ObleNia.Services;

namespace ObleNia.Tests;

public class WebhookTests
{
    /// <summary>
    /// Posts an anonymous object whose property names, url and events, become the JSON body keys,
    /// and returns data.id from the reply. GetProperty throws if the key is absent, so a reply
    /// without an id fails the test here rather than later.
    /// </summary>
    private static async Task<string> SubscribeAsync(IPublicApiService api, string url, params string[] events) =>
        (await api.PostV1WebhookSubscriptionsAsync(new { url, events })).GetProperty("data").GetProperty("id").GetString()!;

    /// <summary>
    /// Keeps the server's order, so tests that compare against an array also check the listing
    /// order, not just membership.
    /// </summary>
    private static string[] Ids(JsonElement list) =>
        list.GetProperty("data").EnumerateArray().Select(d => d.GetProperty("id").GetString()!).ToArray();

    [Fact]
    public async Task Subscriptions_are_listed_without_the_rejected_ones()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var first = await SubscribeAsync(api, "https://hooks.shop.test/a", "order.created");
        var second = await SubscribeAsync(api, "https://hooks.shop.test/b", "order.updated");

        // The rejected create comes between the good ones and the listing, so the assertion below
        // also shows that a failed create leaves no entry behind.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PostV1WebhookSubscriptionsAsync(new { url = "not a url" }));
        var list = await api.GetV1WebhookSubscriptionsAsync();

        // Compared as an ordered sequence: listing returns subscriptions in creation order, first
        // then second.
        Assert.Equal([first, second], Ids(list));
    }

    [Fact]
    public async Task Creating_a_subscription_generates_its_own_secret_and_refuses_a_repeated_url()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;

        // The two bodies differ on purpose: a sends events without a description and b sends a
        // description without events, so each read below checks that an optional field
        // round-trips.
        var a = (await api.PostV1WebhookSubscriptionsAsync(new { url = "https://hooks.shop.test/a", events = new[] { "order.created" } })).GetProperty("data");
        var b = (await api.PostV1WebhookSubscriptionsAsync(new { url = "https://hooks.shop.test/b", description = "stock" })).GetProperty("data");

        Assert.Equal("order.created", a.GetProperty("events")[0].GetString());
        Assert.Equal("stock", b.GetProperty("description").GetString());
        Assert.StartsWith("whsec_", a.GetProperty("secret").GetString());
        // Two creations yield different secrets, so the secret is generated per subscription
        // rather than shared.
        Assert.NotEqual(a.GetProperty("secret").GetString(), b.GetProperty("secret").GetString());
        // Only the url repeats, with no events at all, so the conflict is triggered by the url
        // alone.
        await Assert.ThrowsAsync<CalrezoConflictException>(() => api.PostV1WebhookSubscriptionsAsync(new { url = "https://hooks.shop.test/a" }));
    }

    [Fact]
    public async Task A_subscription_is_read_back_by_its_id()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var first = await SubscribeAsync(api, "https://hooks.shop.test/a", "order.created");
        var second = await SubscribeAsync(api, "https://hooks.shop.test/b", "order.updated");

        // Unlike create, this read returns the subscription at the top level with no "data"
        // wrapper.
        Assert.Equal("https://hooks.shop.test/a", (await api.GetV1WebhookSubscriptions2Async(first)).GetProperty("url").GetString());
        Assert.Equal("order.updated", (await api.GetV1WebhookSubscriptions2Async(second)).GetProperty("events")[0].GetString());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.GetV1WebhookSubscriptions2Async("nosuchsubscrip"));
    }

    [Fact]
    public async Task Patching_a_subscription_changes_only_the_fields_sent()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var first = await SubscribeAsync(api, "https://hooks.shop.test/a", "order.created");
        var second = await SubscribeAsync(api, "https://hooks.shop.test/b", "order.created");
        // Captured before the patch to prove afterwards that fields absent from the patch body,
        // here url and secret, keep their values.
        var secret = (await api.GetV1WebhookSubscriptions2Async(first)).GetProperty("secret").GetString();

        await api.PatchV1WebhookSubscriptionsAsync(first, new { events = new[] { "order.updated", "order.cancelled" }, active = false });

        var patched = await api.GetV1WebhookSubscriptions2Async(first);
        Assert.Equal(2, patched.GetProperty("events").GetArrayLength());
        Assert.False(patched.GetProperty("active").GetBoolean());
        Assert.Equal("https://hooks.shop.test/a", patched.GetProperty("url").GetString());
        Assert.Equal(secret, patched.GetProperty("secret").GetString());
        // The second subscription's active flag is untouched, so a patch affects only the id in
        // its path.
        Assert.True((await api.GetV1WebhookSubscriptions2Async(second)).GetProperty("active").GetBoolean());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PatchV1WebhookSubscriptionsAsync("nosuchsubscrip", new { active = true }));
    }

    [Fact]
    public async Task A_deleted_subscription_is_gone_and_cannot_be_deleted_again()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var first = await SubscribeAsync(api, "https://hooks.shop.test/a", "order.created");
        var second = await SubscribeAsync(api, "https://hooks.shop.test/b", "order.created");

        await api.DeleteV1WebhookSubscriptionsAsync(first);

        Assert.Equal([second], Ids(await api.GetV1WebhookSubscriptionsAsync()));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.GetV1WebhookSubscriptions2Async(first));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.DeleteV1WebhookSubscriptionsAsync(first));
    }

    [Fact]
    public async Task Deliveries_are_filtered_by_status_and_cut_to_the_limit()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var id = await SubscribeAsync(api, "https://hooks.shop.test/a", "order.created");
        // Two test sends while active and one after deactivation: the counts below expect the
        // first two as "pending" and the last as "skipped", so an inactive subscription still
        // records a delivery.
        await api.PostWebhookSubscriptionsTestAsync(id);
        await api.PostWebhookSubscriptionsTestAsync(id);
        await api.PatchV1WebhookSubscriptionsAsync(id, new { active = false });
        await api.PostWebhookSubscriptionsTestAsync(id);

        Assert.Equal(2, (await api.GetWebhookSubscriptionsDeliveriesAsync(id, status: "pending")).GetProperty("count").GetInt32());
        Assert.Equal(1, (await api.GetWebhookSubscriptionsDeliveriesAsync(id, status: "skipped")).GetProperty("count").GetInt32());
        // count is the size of the returned page and total_count counts all matching deliveries
        // before the limit, so a limit of 1 over 3 deliveries gives 1 and 3.
        var limited = await api.GetWebhookSubscriptionsDeliveriesAsync(id, limit: 1);
        Assert.Equal(1, limited.GetProperty("count").GetInt32());
        Assert.Equal(3, limited.GetProperty("total_count").GetInt32());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.GetWebhookSubscriptionsDeliveriesAsync("nosuchsubscrip"));
    }

    [Fact]
    public async Task Replaying_a_delivery_records_a_new_one_for_the_same_event()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var id = await SubscribeAsync(api, "https://hooks.shop.test/a", "order.created");
        // @event is needed because event is a C# keyword; the property still serializes as
        // "event".
        var first = (await api.PostWebhookSubscriptionsTestAsync(id, new { @event = "order.created" })).GetProperty("data").GetProperty("id").GetString()!;
        // A second delivery with a different event makes the replay check below show that the
        // replay copies the chosen delivery, not the latest one.
        await api.PostWebhookSubscriptionsTestAsync(id, new { @event = "order.updated" });

        // Replay adds a new delivery that links back through replay_of instead of changing the
        // original.
        var replay = (await api.PostDeliveriesReplayAsync(id, first)).GetProperty("data");

        Assert.Equal(first, replay.GetProperty("replay_of").GetString());
        Assert.Equal("order.created", replay.GetProperty("event").GetString());
        // Two sent deliveries plus one replay give 3, so the original is kept alongside its
        // replay.
        Assert.Equal(3, (await api.GetWebhookSubscriptionsDeliveriesAsync(id)).GetProperty("count").GetInt32());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PostDeliveriesReplayAsync(id, "nosuchdelivery"));
    }

    [Fact]
    public async Task Rotating_the_secret_replaces_it_on_that_subscription_only()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var first = await SubscribeAsync(api, "https://hooks.shop.test/a", "order.created");
        var second = await SubscribeAsync(api, "https://hooks.shop.test/b", "order.created");
        var before = (await api.GetV1WebhookSubscriptions2Async(first)).GetProperty("secret").GetString();
        var other = (await api.GetV1WebhookSubscriptions2Async(second)).GetProperty("secret").GetString();

        // Rotation returns the new secret under data.secret; it is then read back through a fresh
        // fetch to confirm it was stored, not just returned.
        var rotated = (await api.PostWebhookSubscriptionsRotateSecretAsync(first)).GetProperty("data").GetProperty("secret").GetString();

        Assert.NotEqual(before, rotated);
        Assert.Equal(rotated, (await api.GetV1WebhookSubscriptions2Async(first)).GetProperty("secret").GetString());
        // The other subscription keeps its old secret, so rotation touches only the id in its
        // path.
        Assert.Equal(other, (await api.GetV1WebhookSubscriptions2Async(second)).GetProperty("secret").GetString());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PostWebhookSubscriptionsRotateSecretAsync("nosuchsubscrip"));
    }

    [Fact]
    public async Task A_test_event_is_recorded_as_a_delivery_of_that_subscription()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var first = await SubscribeAsync(api, "https://hooks.shop.test/a", "order.created");
        var second = await SubscribeAsync(api, "https://hooks.shop.test/b", "order.created");

        var sent = (await api.PostWebhookSubscriptionsTestAsync(first, new { @event = "order.created", payload = new { order_id = "O1" } })).GetProperty("data");
        // Sent with no body, the test delivery falls back to the event name "webhook.test"
        // asserted below.
        var bare = (await api.PostWebhookSubscriptionsTestAsync(first)).GetProperty("data");

        Assert.Equal("O1", sent.GetProperty("payload").GetProperty("order_id").GetString());
        Assert.Equal("webhook.test", bare.GetProperty("event").GetString());
        // Deliveries list in creation order: the payload-carrying send first, then the bare one.
        Assert.Equal([sent.GetProperty("id").GetString()!, bare.GetProperty("id").GetString()!], Ids(await api.GetWebhookSubscriptionsDeliveriesAsync(first)));
        // Deliveries are scoped to their subscription; second shares the same event but received
        // none.
        Assert.Equal(0, (await api.GetWebhookSubscriptionsDeliveriesAsync(second)).GetProperty("count").GetInt32());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PostWebhookSubscriptionsTestAsync("nosuchsubscrip"));
    }

    [Fact]
    public async Task An_id_holding_a_slash_stays_one_path_segment()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var id = await SubscribeAsync(api, "https://hooks.shop.test/a", "order.created");

        // If the slash reached the server unescaped, the request would match the deliveries route
        // of a real subscription; expecting not-found shows the whole id is escaped into a single
        // path segment.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.GetV1WebhookSubscriptions2Async(id + "/deliveries"));
    }
}
