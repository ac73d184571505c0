/*
 * Exercises the payment endpoints of the public API: payment orders (create, read back, confirm),
 * the overall payments status, providers and their configs, and paylinks (create, list with
 * filters, read back, cancel, capture). Each test starts its own server and client, so no counts,
 * ids or statuses carry over between tests. Small helpers create an order or paylink and return
 * only its id, read a status, or collect ids from a list reply, so assertions compare plain
 * strings and tuples. Failure cases are checked through the typed exceptions the client raises for
 * validation, not-found and conflict replies.
 */
using System.Text.Json;
using ObleNia.Exceptions;
using ObleNia.Services;

namespace ObleNia.Tests;

public class PaymentTests
{
    /// <summary>
    /// Creates an order whose reference is built from the amount (10 gives "ORD-10", which the
    /// read-back test relies on) and returns data.id; GetProperty throws if the reply has no data
    /// or id.
    /// </summary>
    private static async Task<string> OrderAsync(IPublicApiService api, decimal amount) =>
        (await api.PostPaymentsOrdersAsync(new { amount, reference = "ORD-" + amount })).GetProperty("data").GetProperty("id").GetString()!;

    /// <summary>
    /// Sends org_app_id as null when no app is given. A rejected post surfaces as an exception from
    /// this awaited call, so tests also use the helper to provoke validation errors.
    /// </summary>
    private static async Task<string> PaylinkAsync(IPublicApiService api, string provider, decimal amount, string? orgAppId = null) =>
        (await api.PostProvidersPaylinksAsync(new { provider, amount, org_app_id = orgAppId })).GetProperty("data").GetProperty("id").GetString()!;

    /// <summary>
    /// Takes whichever element holds the record: create, confirm, cancel and capture replies wrap
    /// it in data, while by-id reads and the status call return it at the top level.
    /// </summary>
    private static string Status(JsonElement row) => row.GetProperty("status").GetString()!;

    /// <summary>
    /// Keeps the server's order of the data array, so list assertions check ordering as well as
    /// membership.
    /// </summary>
    private static string[] Ids(JsonElement list) =>
        list.GetProperty("data").EnumerateArray().Select(d => d.GetProperty("id").GetString()!).ToArray();

    [Fact]
    public async Task A_payment_order_is_created_unpaid_and_needs_an_amount()
    {
        // Every test gets a fresh server; the client is disposed at the end through await using,
        // and the raw PublicApi comes from its underlying client.
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;

        // A decimal amount lets 115.5 round-trip exactly. No currency is sent here, so the SAR
        // asserted below is the server's default; the second order passes an int amount and USD.
        var sar = (await api.PostPaymentsOrdersAsync(new { amount = 115.5m, reference = "ORD-1" })).GetProperty("data");
        var usd = (await api.PostPaymentsOrdersAsync(new { amount = 20, currency = "USD" })).GetProperty("data");

        Assert.Equal(("unpaid", "SAR", 115.5m), (Status(sar), sar.GetProperty("currency").GetString(), sar.GetProperty("amount").GetDecimal()));
        Assert.Equal(("unpaid", "USD"), (Status(usd), usd.GetProperty("currency").GetString()));
        Assert.NotEqual(sar.GetProperty("id").GetString(), usd.GetProperty("id").GetString());
        // Omitting amount fails validation even though a currency is present.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PostPaymentsOrdersAsync(new { currency = "SAR" }));
    }

    [Fact]
    public async Task A_payment_order_is_read_back_by_its_id()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        // Two orders are made so each read-back is shown to return its own record rather than the
        // latest one.
        var first = await OrderAsync(api, 10);
        var second = await OrderAsync(api, 25);

        Assert.Equal("ORD-10", (await api.GetPaymentsOrdersAsync(first)).GetProperty("reference").GetString());
        Assert.Equal(25, (await api.GetPaymentsOrdersAsync(second)).GetProperty("amount").GetDecimal());
        // An unknown id is not-found, not an empty record.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.GetPaymentsOrdersAsync("nosuchpayorder"));
    }

    [Fact]
    public async Task Confirming_a_payment_order_marks_it_paid_once()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var first = await OrderAsync(api, 10);
        var second = await OrderAsync(api, 25);

        // Only the first order is confirmed; the second is the control showing that confirmation
        // touches no other order.
        var confirmed = (await api.PostOrdersConfirmAsync(first)).GetProperty("data");

        Assert.Equal("paid", Status(confirmed));
        // Once paid, paid_at must hold a non-empty value.
        Assert.NotEqual("", confirmed.GetProperty("paid_at").GetString());
        Assert.Equal("paid", Status(await api.GetPaymentsOrdersAsync(first)));
        Assert.Equal("unpaid", Status(await api.GetPaymentsOrdersAsync(second)));
        // Confirming an order that is already paid is a conflict, so confirmation takes effect
        // once; an unknown id is not-found rather than a conflict.
        await Assert.ThrowsAsync<CalrezoConflictException>(() => api.PostOrdersConfirmAsync(first));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PostOrdersConfirmAsync("nosuchpayorder"));
    }

    [Fact]
    public async Task Payments_status_reads_unpaid_until_the_caller_confirms()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var first = await OrderAsync(api, 10);
        await OrderAsync(api, 25);
        // The failed confirm of an unknown id must not be counted, so the status before still
        // reports 0 paid orders.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PostOrdersConfirmAsync("nosuchpayorder"));

        var before = await api.GetPaymentsStatusAsync();
        await api.PostOrdersConfirmAsync(first);
        var after = await api.GetPaymentsStatusAsync();

        // Two orders with none paid read unpaid. After one confirm, paid_orders is 1 and the
        // overall status reads paid, although one of the two orders is still unpaid.
        Assert.Equal(("unpaid", 2, 0), (Status(before), before.GetProperty("orders").GetInt32(), before.GetProperty("paid_orders").GetInt32()));
        Assert.Equal(("paid", 1), (Status(after), after.GetProperty("paid_orders").GetInt32()));
    }

    [Fact]
    public async Task Providers_are_listed_with_the_paylinks_made_through_them()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        // Two card paylinks succeed and the barter attempt is rejected, so the rejected one must
        // neither be counted nor add a provider.
        await PaylinkAsync(api, "card", 10);
        await PaylinkAsync(api, "card", 20);
        await Assert.ThrowsAsync<CalrezoValidationException>(() => PaylinkAsync(api, "barter", 5));

        // Maps provider name to paylink count; ToDictionary throws if the server lists a provider
        // twice.
        var providers = (await api.GetV1ProvidersAsync()).GetProperty("providers").EnumerateArray()
            .ToDictionary(p => p.GetProperty("provider").GetString()!, p => p.GetProperty("paylinks").GetInt32());

        Assert.Equal(2, providers["card"]);
        // wallet is listed with 0, so providers appear even before any paylink uses them.
        Assert.Equal(0, providers["wallet"]);
        Assert.DoesNotContain("barter", providers.Keys);
    }

    [Fact]
    public async Task A_providers_config_is_read_by_its_name()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        // One wallet paylink makes the wallet config report paylinks 1; bank_transfer has none and
        // is checked for its mode instead.
        await PaylinkAsync(api, "wallet", 10);

        var wallet = await api.GetProvidersConfigAsync("wallet");
        var bank = await api.GetProvidersConfigAsync("bank_transfer");

        Assert.Equal(("wallet", 1), (wallet.GetProperty("provider").GetString(), wallet.GetProperty("paylinks").GetInt32()));
        Assert.Equal(("bank_transfer", "test"), (bank.GetProperty("provider").GetString(), bank.GetProperty("mode").GetString()));
        // Only known providers have a config: barter is not-found here, while posting a paylink
        // for it is a validation error.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.GetProvidersConfigAsync("barter"));
    }

    [Fact]
    public async Task Paylinks_are_listed_by_provider_and_app()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        // Created in the order card/app-a, card/app-b, wallet/app-a; every filtered list must keep
        // that order.
        var cardA = await PaylinkAsync(api, "card", 10, "app-a");
        var cardB = await PaylinkAsync(api, "card", 20, "app-b");
        var walletA = await PaylinkAsync(api, "wallet", 30, "app-a");

        Assert.Equal([cardA, cardB, walletA], Ids(await api.GetProvidersPaylinksAsync()));
        Assert.Equal([cardA, cardB], Ids(await api.GetProvidersPaylinksAsync(provider: "card")));
        Assert.Equal([cardA, walletA], Ids(await api.GetProvidersPaylinksAsync(orgAppId: "app-a")));
        // The positional arguments are provider then orgAppId, so both filters apply together; an
        // unknown provider yields an empty list rather than an error.
        Assert.Equal([walletA], Ids(await api.GetProvidersPaylinksAsync("wallet", "app-a")));
        Assert.Empty(Ids(await api.GetProvidersPaylinksAsync(provider: "barter")));
    }

    [Fact]
    public async Task A_paylink_is_created_unpaid_for_a_known_provider_and_amount()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;

        // description and org_app_id are optional and are echoed back on the created record.
        var card = (await api.PostProvidersPaylinksAsync(new { provider = "card", amount = 99.9m, description = "Order 7" })).GetProperty("data");
        var wallet = (await api.PostProvidersPaylinksAsync(new { provider = "wallet", amount = 5, org_app_id = "app-a" })).GetProperty("data");

        Assert.Equal(("unpaid", "Order 7"), (Status(card), card.GetProperty("description").GetString()));
        Assert.Equal(("unpaid", "app-a"), (Status(wallet), wallet.GetProperty("org_app_id").GetString()));
        // The url must end with the paylink route followed by this paylink's own id.
        Assert.EndsWith("/api/v1/providers/paylinks/" + card.GetProperty("id").GetString(), card.GetProperty("url").GetString());
        // A provider without an amount fails validation.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PostProvidersPaylinksAsync(new { provider = "card" }));
    }

    [Fact]
    public async Task A_paylink_is_read_back_by_its_id()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var card = await PaylinkAsync(api, "card", 10);
        var wallet = await PaylinkAsync(api, "wallet", 20);

        // GetProvidersPaylinks2Async is the by-id read and returns the record directly, not under
        // data.
        Assert.Equal("card", (await api.GetProvidersPaylinks2Async(card)).GetProperty("provider").GetString());
        Assert.Equal(20, (await api.GetProvidersPaylinks2Async(wallet)).GetProperty("amount").GetDecimal());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.GetProvidersPaylinks2Async("nosuchpaylink1"));
    }

    [Fact]
    public async Task A_cancelled_paylink_can_no_longer_be_captured()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var first = await PaylinkAsync(api, "card", 10);
        var second = await PaylinkAsync(api, "card", 20);

        // Cancel returns the updated record under data.
        Assert.Equal("cancelled", Status((await api.PostPaylinksCancelAsync(first)).GetProperty("data")));

        Assert.Equal("cancelled", Status(await api.GetProvidersPaylinks2Async(first)));
        Assert.Equal("unpaid", Status(await api.GetProvidersPaylinks2Async(second)));
        // A cancelled paylink cannot be captured: the capture is a conflict.
        await Assert.ThrowsAsync<CalrezoConflictException>(() => api.PostPaylinksCaptureAsync(first));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PostPaylinksCancelAsync("nosuchpaylink1"));
    }

    [Fact]
    public async Task Capturing_a_paylink_is_what_makes_payments_read_paid()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        var first = await PaylinkAsync(api, "card", 10);
        var second = await PaylinkAsync(api, "wallet", 20);
        // With two unpaid paylinks and no orders, the payments status reads unpaid.
        Assert.Equal("unpaid", Status(await api.GetPaymentsStatusAsync()));

        Assert.Equal("captured", Status((await api.PostPaylinksCaptureAsync(first)).GetProperty("data")));

        Assert.Equal("captured", Status(await api.GetProvidersPaylinks2Async(first)));
        Assert.Equal("unpaid", Status(await api.GetProvidersPaylinks2Async(second)));
        // Capturing one of two paylinks is enough for status paid. A captured paylink can no
        // longer be cancelled, and capturing an unknown id is not-found.
        Assert.Equal("paid", Status(await api.GetPaymentsStatusAsync()));
        await Assert.ThrowsAsync<CalrezoConflictException>(() => api.PostPaylinksCancelAsync(first));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PostPaylinksCaptureAsync("nosuchpaylink1"));
    }
}
