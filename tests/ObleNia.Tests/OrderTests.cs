/*
 * Tests the orders API of CalrezoClient against a newly started StandInServer. It uses the typed
 * create, read, update, status, delete and list calls through Orders(), the cursor-based change
 * feed, and the raw JSON endpoints reached through GetUnderlyingClient().PublicApi for bulk
 * operations, dashboards, analytics, exports, logistics and shipments. Each test starts its own
 * server, so order numbers begin at ORD-1001 and the feed cursor at 0. Orders come from the Order
 * helper, whose customer name seeds every identifying field, and most tests create a second order
 * to show that an operation touches only its target.
 */
using System.Text.Json;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Tests;

public class OrderTests
{
    /// <summary>
    /// Totals are derived from price and quantity, and VAT is 15 percent of that, rounded to two
    /// places: Order("Amal", 12.5, quantity: 2) gives TotalAmount 25 and VatAmount 3.75. A null
    /// transaction becomes an empty string. The email, SKU, product id and raw channel_ref all
    /// embed the customer name, so assertions can find an order's data by name.
    /// </summary>
    private static OrderRequest Order(string customer, double price, int quantity = 1, string? transaction = null,
        string paymentMethod = "cash", string country = "SA") => new()
    {
        CustomerName = customer,
        CustomerEmail = $"{customer.ToLowerInvariant()}@shop.test",
        SourceTransactionId = transaction ?? "",
        PaymentMethod = paymentMethod,
        TotalAmount = price * quantity,
        VatAmount = Math.Round(price * quantity * 0.15, 2),
        Skus = [$"SKU-{customer}"],
        ShippingAddress = new Dictionary<string, object?> { ["city"] = "Riyadh", ["country"] = country },
        Products = [new OrderProduct { Name = $"Item of {customer}", ProductId = $"P-{customer}", SkuId = $"SKU-{customer}", Price = price, Quantity = quantity }],
        RawPayload = new { channel_ref = $"raw-{customer}" }
    };

    /// <summary>
    /// Creates the order and returns only its id, for tests that need the id but not the response.
    /// </summary>
    private static async Task<string> NewOrderAsync(ObleNia.Client.CalrezoClient client, OrderRequest order) =>
        (await client.Orders().CreateAsync(order)).Data.Id;

    [Fact]
    public async Task Creating_orders_returns_their_ids_and_numbers_and_refuses_a_repeated_transaction()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();

        var first = await client.Orders().CreateAsync(Order("Amal", 40, transaction: "T-1"));
        var second = await client.Orders().CreateAsync(Order("Badr", 25, transaction: "T-2"));

        Assert.NotEqual(first.Data.Id, second.Data.Id);
        // Order numbers are handed out in creation order, starting at ORD-1001.
        Assert.Equal(("ORD-1001", "ORD-1002"), (first.Data.OrderNumber, second.Data.OrderNumber));
        // Reusing SourceTransactionId T-1 is a conflict, and the refused order is not stored, so
        // the total stays 2.
        await Assert.ThrowsAsync<CalrezoConflictException>(() => client.Orders().CreateAsync(Order("Amal again", 40, transaction: "T-1")));
        Assert.Equal(2, (await client.Orders().ListAsync()).Pagination.Total);
    }

    [Fact]
    public async Task Getting_an_order_reads_the_flat_shape_and_an_unknown_id_is_not_found()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 20, quantity: 3));
        await NewOrderAsync(client, Order("Badr", 5));

        var order = await client.Orders().GetByIdAsync(id);

        // TotalAmount is 20 × 3 = 60; a new order defaults to status pending and source api.
        Assert.Equal(("Amal", 60d, "pending", "api"), (order.CustomerName, order.TotalAmount!.Value, order.OrderStatus, order.Source));
        Assert.Equal(3, Assert.Single(order.Products!).Quantity);
        Assert.Equal(["SKU-Amal"], order.Skus!);
        // Created must fall within the last five minutes of UTC time.
        Assert.True(order.Created > DateTime.UtcNow.AddMinutes(-5));
        var missing = await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Orders().GetByIdAsync("nosuchorder"));
        // The not-found message names the id that was asked for.
        Assert.Equal("order with ID 'nosuchorder' not found", missing.Message);
    }

    [Fact]
    public async Task Getting_an_order_in_canonical_form_maps_lines_and_amounts_and_raw_only_on_request()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 12.5, quantity: 2, transaction: "T-9"));
        await NewOrderAsync(client, Order("Badr", 5));

        var withRaw = await client.Orders().GetCanonicalAsync(id, includeRaw: true);
        var plain = await client.Orders().GetCanonicalAsync(id);

        // In canonical form External.OrderId carries the source transaction id and External.Code
        // carries the order number.
        Assert.Equal((id, "pending", "T-9", "ORD-1001"), (withRaw.Id, withRaw.Status, withRaw.External.OrderId, withRaw.External.Code));
        // 12.5 × 2 = 25 for both total and subtotal, and the currency reads SAR although the
        // request set none.
        Assert.Equal((25d, 25d, "SAR"), (withRaw.Amounts.Total, withRaw.Amounts.Subtotal, withRaw.Amounts.Currency));
        Assert.Equal(("SKU-Amal", 2d, 25d), (withRaw.Lines[0].SkuId, withRaw.Lines[0].Quantity, withRaw.Lines[0].Total));
        Assert.Equal("Riyadh", withRaw.Fulfillment.ShippingAddress!["city"]?.ToString());
        // Raw holds the request's RawPayload only when includeRaw is true; the default call leaves
        // it null.
        Assert.Contains("raw-Amal", withRaw.Raw!.ToString());
        Assert.Null(plain.Raw);
        await Assert.ThrowsAsync<ArgumentException>(() => client.Orders().GetCanonicalAsync(" "));
    }

    [Fact]
    public async Task Updating_an_order_replaces_its_fields_and_an_unknown_status_is_refused()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 20));
        var other = await NewOrderAsync(client, Order("Badr", 5));

        var result = await client.Orders().UpdateAsync(id, Order("Amal Saleh", 20, quantity: 2));

        Assert.Equal(id, result.Data.Id);
        var order = await client.Orders().GetByIdAsync(id);
        Assert.Equal(("Amal Saleh", 40d), (order.CustomerName, order.TotalAmount!.Value));
        Assert.Equal("Badr", (await client.Orders().GetByIdAsync(other)).CustomerName);
        // An unknown order status is refused by validation, and the stored order still reads
        // pending afterward.
        await Assert.ThrowsAsync<CalrezoValidationException>(() =>
            client.Orders().UpdateAsync(id, new OrderRequest { CustomerName = "Amal", OrderStatus = "teleported" }));
        Assert.Equal("pending", (await client.Orders().GetByIdAsync(id)).OrderStatus);
    }

    [Fact]
    public async Task Changing_the_status_touches_only_the_statuses_and_an_unknown_order_is_not_found()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 20));
        var other = await NewOrderAsync(client, Order("Badr", 5));

        await client.Orders().UpdateStatusAsync(id, new OrderStatusUpdate { OrderStatus = "shipped", PaymentStatus = "paid", Notes = "left at the door" });

        var order = await client.Orders().GetCanonicalAsync(id);
        // The status update's Notes appear as Comment in canonical form, and fields outside the
        // statuses, such as the customer name, stay as they were.
        Assert.Equal(("shipped", "paid", "left at the door", "Amal"), (order.Status, order.Payment.Status, order.Comment, order.Customer.Name));
        Assert.Equal("pending", (await client.Orders().GetByIdAsync(other)).OrderStatus);
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() =>
            client.Orders().UpdateStatusAsync("nosuchorder", new OrderStatusUpdate { OrderStatus = "shipped" }));
    }

    [Fact]
    public async Task Deleting_an_order_removes_only_that_order_and_a_blank_id_is_refused()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 20));
        var other = await NewOrderAsync(client, Order("Badr", 5));

        await client.Orders().DeleteAsync(id);

        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Orders().GetByIdAsync(id));
        Assert.Equal(other, Assert.Single((await client.Orders().ListAsync()).Orders).Id);
        // An empty id is an argument error, and deleting an order that is already deleted is not
        // found.
        await Assert.ThrowsAsync<ArgumentException>(() => client.Orders().DeleteAsync(""));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Orders().DeleteAsync(id));
    }

    [Fact]
    public async Task Listing_orders_filters_sorts_and_pages_and_a_bad_date_is_refused()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        foreach (var (name, price) in new[] { ("Amal", 10d), ("Badr", 30d), ("Carla", 50d), ("Dana", 70d) })
        {
            await NewOrderAsync(client, Order(name, price));
        }

        // Dana's order is found by search and cancelled, so the pending filter below leaves it
        // out.
        var dana = (await client.Orders().ListAsync(new OrderListRequest { Search = "dana" })).Orders.Single();
        await client.Orders().UpdateStatusAsync(dana.Id, new OrderStatusUpdate { OrderStatus = "cancelled" });

        // Pending orders of at least 20 are Badr (30) and Carla (50), since Dana (70) is cancelled
        // and Amal (10) is too small. Sorted by -total_amount with Limit 1, page 1 holds Carla and
        // page 2 holds Badr, which gives Total 2 and TotalPages 2.
        var page = await client.Orders().ListAsync(new OrderListRequest { Status = "pending", MinAmount = 20, Sort = "-total_amount", Limit = 1 });
        var rest = await client.Orders().ListAsync(new OrderListRequest { Status = "pending", MinAmount = 20, Sort = "-total_amount", Limit = 1, Page = 2 });

        Assert.Equal("Carla", Assert.Single(page.Orders).CustomerName);
        // HasNext and HasPrev swap between the two pages.
        Assert.Equal((2, 2, true, false), (page.Pagination.Total, page.Pagination.TotalPages, page.Pagination.HasNext, page.Pagination.HasPrev));
        Assert.Equal(("Badr", false, true), (Assert.Single(rest.Orders).CustomerName, rest.Pagination.HasNext, rest.Pagination.HasPrev));
        // From today with currency SAR matches all four orders, the cancelled one included,
        // because no status filter is set.
        Assert.Equal(4, (await client.Orders().ListAsync(new OrderListRequest { From = DateTime.UtcNow.ToString("yyyy-MM-dd"), Currency = "SAR" })).Orders.Count);
        // A From value that is not a date is a validation error.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => client.Orders().ListAsync(new OrderListRequest { From = "yesterday-ish" }));
    }

    [Fact]
    public async Task Listing_orders_in_canonical_form_keeps_the_filters_and_an_unknown_sort_is_refused()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        await NewOrderAsync(client, Order("Amal", 10));
        await NewOrderAsync(client, Order("Badr", 30));
        await NewOrderAsync(client, Order("Carla", 50));

        // MaxAmount 30 is inclusive, so Amal (10) and Badr (30) remain, sorted by customer name in
        // ascending order.
        var list = await client.Orders().ListCanonicalAsync(new OrderListRequest { MaxAmount = 30, Sort = "customer_name" }, includeRaw: true);

        Assert.Equal(["Amal", "Badr"], list.Orders.Select(o => o.Customer.Name));
        // The canonical list also reports spec version 1.0 and the organization the client works
        // for.
        Assert.Equal(("1.0", "org-1", 2, false), (list.SpecVersion, list.OrganizationId, list.Pagination.TotalItems, list.Pagination.HasNext));
        Assert.Contains("raw-Badr", list.Orders[1].Raw!.ToString());
        Assert.Null((await client.Orders().ListCanonicalAsync()).Orders[0].Raw);
        // An unknown sort field is refused by validation.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => client.Orders().ListCanonicalAsync(new OrderListRequest { Sort = "colour" }));
    }

    [Fact]
    public async Task Polling_the_change_feed_pages_events_and_an_unchanged_cursor_is_not_modified()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        // Taken before any order exists, so its cursor is 0 and marks the start of the feed.
        var tail = await client.Orders().GetChangesAsync();
        var id = await NewOrderAsync(client, Order("Amal", 10));
        await NewOrderAsync(client, Order("Badr", 30));
        // This makes three events in order: two creations at cursors 1 and 2, then a status change
        // at cursor 3.
        await client.Orders().UpdateStatusAsync(id, new OrderStatusUpdate { OrderStatus = "confirmed" });

        // Limit 2 returns the two creations with HasMore true; Include order embeds each order's
        // canonical snapshot in its event.
        var first = await client.Orders().GetChangesAsync(new OrderChangesRequest { Cursor = tail.Cursor, Limit = 2, Include = "order" });
        // Continuing from first.Cursor returns only the status change from pending to confirmed,
        // with no order snapshot because Include is not set.
        var second = await client.Orders().GetChangesAsync(new OrderChangesRequest { Cursor = first.Cursor });
        // Nothing follows second.Cursor, so after waiting up to one second the answer is
        // NotModified, with the same cursor and no changes.
        var unchanged = await client.Orders().GetChangesAsync(new OrderChangesRequest { Cursor = second.Cursor, WaitSeconds = 1 });
        // Since selects events by time instead of by cursor, so all three events from the last
        // minute come back.
        var since = await client.Orders().GetChangesAsync(new OrderChangesRequest { Since = DateTime.UtcNow.AddMinutes(-1).ToString("O") });
        // The raw endpoint reports the same cursor, with pruned false.
        var raw = await client.GetUnderlyingClient().PublicApi.GetOrdersChangesAsync(cursor: second.Cursor);

        Assert.Equal(("0", true), (tail.Cursor, tail.Changes.Count == 0));
        Assert.Equal(["created", "created"], first.Changes.Select(c => c.Change));
        Assert.Equal(("Amal", true), (first.Changes[0].Order!.Customer.Name, first.HasMore));
        var status = Assert.Single(second.Changes);
        Assert.Equal((id, "pending", "confirmed", false), (status.OrderId, status.StatusFrom, status.StatusTo, second.HasMore));
        Assert.Null(status.Order);
        Assert.Equal((true, second.Cursor, 0), (unchanged.NotModified, unchanged.Cursor, unchanged.Changes.Count));
        Assert.Equal(3, since.Changes.Count);
        Assert.Equal((second.Cursor, false), (raw.GetProperty("cursor").GetString(), raw.GetProperty("pruned").GetBoolean()));
        // A cursor that is not a valid feed position is a validation error.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => client.Orders().GetChangesAsync(new OrderChangesRequest { Cursor = "not-a-cursor" }));
    }

    [Fact]
    public async Task Following_the_change_feed_yields_new_events_until_cancelled()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var start = await client.Orders().GetChangesAsync();
        // Twenty seconds caps the test if fewer than three events ever arrive.
        using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(20));
        var seen = new List<OrderEvent>();
        var writer = Task.Run(async () =>
        {
            // Delayed so the events are written after streaming has begun.
            await Task.Delay(200);
            var id = await NewOrderAsync(client, Order("Amal", 10));
            await NewOrderAsync(client, Order("Badr", 30));
            await client.Orders().DeleteAsync(id);
        });

        try
        {
            // Each poll waits up to two seconds for new events, and the stream goes on yielding
            // events until the token is cancelled.
            await foreach (var change in client.Orders().StreamChangesAsync(start.Cursor, waitSeconds: 2, cancellationToken: cancel.Token))
            {
                seen.Add(change);
                // Cancelling after the third event ends the stream; if that surfaces as
                // OperationCanceledException, the empty catch absorbs it.
                if (seen.Count == 3) cancel.Cancel();
            }
        }
        catch (OperationCanceledException)
        {
        }

        // Awaiting the writer surfaces any failure it met.
        await writer;
        Assert.Equal(["created", "created", "deleted"], seen.Select(c => c.Change));
        // Each event carries its own cursor, counting up from 1.
        Assert.Equal(["1", "2", "3"], seen.Select(c => c.Cursor));
        Assert.True(cancel.IsCancellationRequested);
    }

    [Fact]
    public async Task Repeated_not_modified_polls_never_open_the_breaker()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var tail = await client.Orders().GetChangesAsync();

        // Six NotModified answers come in a row, and the page that follows the new order still
        // arrives, so those answers are not treated as failures that block later calls.
        for (var i = 0; i < 6; i++)
        {
            Assert.True((await client.Orders().GetChangesAsync(new OrderChangesRequest { Cursor = tail.Cursor })).NotModified);
        }

        await NewOrderAsync(client, Order("Amal", 10));
        var page = await client.Orders().GetChangesAsync(new OrderChangesRequest { Cursor = tail.Cursor });
        Assert.Equal(("created", false), (Assert.Single(page.Changes).Change, page.NotModified));
    }

    [Fact]
    public async Task Bulk_create_keeps_the_good_orders_and_reports_the_bad_one()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();

        // A bulk body may mix typed OrderRequest values with anonymous snake_case objects. The
        // third entry has the invalid status lost and fails alone, at index 2, while the first two
        // are created.
        var result = await client.GetUnderlyingClient().PublicApi.PostOrdersBulkAsync(new
        {
            orders = new object[] { Order("Amal", 10), Order("Badr", 30), new { customer_name = "Carla", order_status = "lost" } }
        });

        var data = result.GetProperty("data");
        Assert.Equal((2, 1), (data.GetProperty("created").GetInt32(), data.GetProperty("failed").GetInt32()));
        Assert.Equal(2, data.GetProperty("errors")[0].GetProperty("index").GetInt32());
        Assert.Equal(["Amal", "Badr"], (await client.Orders().ListAsync(new OrderListRequest { Sort = "customer_name" })).Orders.Select(o => o.CustomerName));
        // Calling without a body is a validation error.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => client.GetUnderlyingClient().PublicApi.PostOrdersBulkAsync());
    }

    [Fact]
    public async Task Bulk_delete_removes_every_order_and_records_each_deletion()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var ids = new[] { await NewOrderAsync(client, Order("Amal", 10)), await NewOrderAsync(client, Order("Badr", 30)) };

        // With no arguments every order is deleted; the second call finds none and reports 0.
        var result = await client.GetUnderlyingClient().PublicApi.DeleteOrdersBulkAsync();
        var again = await client.GetUnderlyingClient().PublicApi.DeleteOrdersBulkAsync();

        Assert.Equal(2, result.GetProperty("data").GetProperty("deleted").GetInt32());
        Assert.Equal(0, again.GetProperty("data").GetProperty("deleted").GetInt32());
        Assert.Empty((await client.Orders().ListAsync()).Orders);
        // Cursor 2 skips the two creation events, leaving one deleted event per order, in creation
        // order.
        var feed = await client.Orders().GetChangesAsync(new OrderChangesRequest { Cursor = "2" });
        Assert.Equal(ids, feed.Changes.Select(c => c.OrderId));
        Assert.All(feed.Changes, c => Assert.Equal("deleted", c.Change));
    }

    [Fact]
    public async Task Bulk_status_updates_the_known_orders_reports_unknown_ones_and_refuses_a_bad_status()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var ids = new[] { await NewOrderAsync(client, Order("Amal", 10)), await NewOrderAsync(client, Order("Badr", 30)) };
        var untouched = await NewOrderAsync(client, Order("Carla", 50));
        var api = client.GetUnderlyingClient().PublicApi;

        // An unknown id in order_ids is reported in errors, and the two known orders are still
        // updated.
        var result = await api.PatchBulkStatusAsync(new { order_ids = ids.Append("nosuchorder"), fulfillment_status = "shipped" });

        var data = result.GetProperty("data");
        Assert.Equal((2, "nosuchorder"), (data.GetProperty("updated").GetInt32(), data.GetProperty("errors")[0].GetProperty("order_id").GetString()));
        // Sorted by name, Amal and Badr are shipped while Carla, left out of the request, stays
        // pending.
        Assert.Equal(["shipped", "shipped", "pending"], (await client.Orders().ListAsync(new OrderListRequest { Sort = "customer_name" })).Orders.Select(o => o.FulfillmentStatus));
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PatchBulkStatusAsync(new { order_ids = new[] { untouched }, fulfillment_status = "teleported" }));
    }

    [Fact]
    public async Task The_dashboard_and_its_export_are_computed_from_the_orders()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        await NewOrderAsync(client, Order("Amal", 10));
        await NewOrderAsync(client, Order("Badr", 30));
        var cancelled = await NewOrderAsync(client, Order("Carla", 50));
        await client.Orders().UpdateStatusAsync(cancelled, new OrderStatusUpdate { OrderStatus = "cancelled" });
        var api = client.GetUnderlyingClient().PublicApi;

        var dashboard = await api.GetV1OrdersDashboardAsync();
        var export = await api.GetOrdersDashboardExportAsync();

        // Orders are 10, 30 and 50, with Carla's 50 cancelled: total_orders counts all 3, but
        // revenue is 10 + 30 = 40 and the average is 40 / 2 = 20, so the cancelled order is left
        // out of both.
        Assert.Equal((3, 40d, 20d), (dashboard.GetProperty("total_orders").GetInt32(), dashboard.GetProperty("total_revenue").GetDouble(),
            dashboard.GetProperty("average_order_value").GetDouble()));
        Assert.Equal(1, dashboard.GetProperty("by_status").GetProperty("cancelled").GetInt32());
        // Carla, the newest order, comes first among recent_orders.
        Assert.Equal("Carla", dashboard.GetProperty("recent_orders")[0].GetProperty("customer_name").GetString());
        Assert.Equal("text/csv", export.GetProperty("content_type").GetString());
        // The CSV export writes one name,value row per figure, and nested counts are named by a
        // dotted path such as by_status.pending.
        Assert.Contains("total_revenue,40", export.GetProperty("text").GetString());
        Assert.Contains("by_status.pending,2", export.GetProperty("text").GetString());
    }

    [Fact]
    public async Task The_analytics_summary_groups_orders_in_range_and_refuses_an_unknown_grouping()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        await NewOrderAsync(client, Order("Amal", 10));
        var paid = await NewOrderAsync(client, Order("Badr", 30));
        await client.Orders().UpdateStatusAsync(paid, new OrderStatusUpdate { OrderStatus = "completed" });
        var api = client.GetUnderlyingClient().PublicApi;
        var today = DateTime.UtcNow.ToString("yyyy-MM-dd");

        // Grouped by status for today, completed holds Badr's 30 of revenue and pending holds
        // Amal's single order.
        var byStatus = await api.GetAnalyticsSummaryAsync(today, today, "status");
        // Without dates the range still covers today, where both orders fall into one day group
        // keyed by the date.
        var byDay = await api.GetAnalyticsSummaryAsync(groupBy: "day");
        var past = await api.GetAnalyticsSummaryAsync("2020-01-01", "2020-12-31");

        var groups = byStatus.GetProperty("groups");
        Assert.Equal(("completed", 30d, "pending", 1), (groups[0].GetProperty("key").GetString(), groups[0].GetProperty("revenue").GetDouble(),
            groups[1].GetProperty("key").GetString(), groups[1].GetProperty("orders").GetInt32()));
        Assert.Equal((today, 2), (byDay.GetProperty("groups")[0].GetProperty("key").GetString(), byDay.GetProperty("groups")[0].GetProperty("orders").GetInt32()));
        // A range in 2020 holds no orders.
        Assert.Equal(0, past.GetProperty("total_orders").GetInt32());
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.GetAnalyticsSummaryAsync(groupBy: "moon_phase"));
    }

    [Fact]
    public async Task Exports_list_orders_lines_and_totals_and_refuse_a_non_positive_day_count()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        await NewOrderAsync(client, Order("Amal", 10, quantity: 2));
        await NewOrderAsync(client, Order("Badr", 30));
        var api = client.GetUnderlyingClient().PublicApi;

        // Split into non-empty lines, the export of the two orders gives three lines, and Badr's
        // line carries his order number ORD-1002.
        var plain = (await api.GetOrdersExportAsync(7)).GetProperty("text").GetString()!.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        var detailed = (await api.GetExportDetailedAsync()).GetProperty("text").GetString()!;
        var summary = await api.GetExportSummaryAsync();

        Assert.Equal(3, plain.Length);
        Assert.Contains(plain, line => line.Contains("ORD-1002") && line.Contains("Badr"));
        // The detailed export has a row per product line: SKU, product id, name, quantity 2, price
        // 10 and line total 20.
        Assert.Contains("SKU-Amal,P-Amal,Item of Amal,2,10,20", detailed);
        // Summary revenue is 10 × 2 + 30 = 50 over 2 orders.
        Assert.Equal((2, 50d), (summary.GetProperty("total_orders").GetInt32(), summary.GetProperty("total_revenue").GetDouble()));
        // A day count of 0 is refused.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.GetOrdersExportAsync(0));
    }

    [Fact]
    public async Task Updating_logistics_merges_into_the_order_and_an_unknown_order_is_not_found()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 10));
        var api = client.GetUnderlyingClient().PublicApi;

        await api.PatchOrdersLogisticsAsync(id, new { carrier = "smsa", dispatch_routing = "hub-north" });
        // The second patch sends only tracking_number, yet carrier smsa from the first is still
        // there, so patches merge rather than replace.
        var result = await api.PatchOrdersLogisticsAsync(id, new { tracking_number = "TN1" });

        Assert.Equal("smsa", result.GetProperty("data").GetProperty("logistics").GetProperty("carrier").GetString());
        var order = await client.Orders().GetCanonicalAsync(id);
        // Logistics fields appear in the canonical order's Fulfillment: dispatch_routing as
        // DispatchRouting, and the tracking number inside Shipping.
        Assert.Equal("hub-north", order.Fulfillment.DispatchRouting!.ToString());
        Assert.Contains("TN1", order.Fulfillment.Shipping!.ToString());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PatchOrdersLogisticsAsync("nosuchorder", new { carrier = "smsa" }));
    }

    [Fact]
    public async Task Listing_shipments_shows_only_that_orders_shipments_and_an_unknown_order_is_not_found()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 10));
        var other = await NewOrderAsync(client, Order("Badr", 30));
        var api = client.GetUnderlyingClient().PublicApi;
        await api.PostOrdersShipmentsAsync(id, new { app_slug = "smsa" });
        await api.PostOrdersShipmentsAsync(id, new { app_slug = "aramex" });
        await api.PostOrdersShipmentsAsync(other, new { app_slug = "smsa" });

        // Only this order's two shipments are listed, in creation order; Badr's smsa shipment is
        // left out.
        var list = await api.GetOrdersShipmentsAsync(id);

        Assert.Equal(2, list.GetProperty("count").GetInt32());
        Assert.Equal(["smsa", "aramex"], list.GetProperty("shipments").EnumerateArray().Select(s => s.GetProperty("app_slug").GetString()));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.GetOrdersShipmentsAsync("nosuchorder"));
    }

    [Fact]
    public async Task Creating_a_shipment_prices_it_by_weight_and_a_carrier_without_cash_on_delivery_is_refused()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 10, quantity: 4));
        var api = client.GetUnderlyingClient().PublicApi;

        // No weight_kg is sent, yet the shipment is stored at 2 kg for this four-item order and
        // priced at 28; aramex at an explicit 5 kg costs 50.
        var first = (await api.PostOrdersShipmentsAsync(id, new { app_slug = "smsa" })).GetProperty("data");
        var second = (await api.PostOrdersShipmentsAsync(id, new { app_slug = "aramex", weight_kg = 5 })).GetProperty("data");

        Assert.Equal(("created", 2d, 28d), (first.GetProperty("status").GetString(), first.GetProperty("weight_kg").GetDouble(), first.GetProperty("price").GetDouble()));
        Assert.Equal(50d, second.GetProperty("price").GetDouble());
        Assert.NotEqual(first.GetProperty("tracking_number").GetString(), second.GetProperty("tracking_number").GetString());
        // dhl is refused for this cash order, and the refused shipment is not stored, so the count
        // stays 2.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PostOrdersShipmentsAsync(id, new { app_slug = "dhl" }));
        Assert.Equal(2, (await api.GetOrdersShipmentsAsync(id)).GetProperty("count").GetInt32());
    }

    [Fact]
    public async Task Cancelling_a_shipment_keeps_the_reason_and_a_second_cancel_conflicts()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 10));
        var api = client.GetUnderlyingClient().PublicApi;
        var shipment = (await api.PostOrdersShipmentsAsync(id, new { app_slug = "smsa" })).GetProperty("data").GetProperty("id").GetString()!;
        var kept = (await api.PostOrdersShipmentsAsync(id, new { app_slug = "aramex" })).GetProperty("data").GetProperty("id").GetString()!;

        // The reason is kept on the shipment as cancel_reason.
        var cancelled = (await api.PostShipmentsCancelAsync(id, shipment, new { reason = "customer asked" })).GetProperty("data");

        Assert.Equal(("cancelled", "customer asked"), (cancelled.GetProperty("status").GetString(), cancelled.GetProperty("cancel_reason").GetString()));
        var statuses = (await api.GetOrdersShipmentsAsync(id)).GetProperty("shipments").EnumerateArray().ToDictionary(s => s.GetProperty("id").GetString()!, s => s.GetProperty("status").GetString());
        Assert.Equal(("cancelled", "created"), (statuses[shipment], statuses[kept]));
        // Cancelling the same shipment twice is a conflict, while the aramex shipment stays
        // created.
        await Assert.ThrowsAsync<CalrezoConflictException>(() => api.PostShipmentsCancelAsync(id, shipment));
    }

    [Fact]
    public async Task Confirming_the_recipient_absent_marks_the_shipment_and_an_unknown_shipment_is_not_found()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 10));
        var api = client.GetUnderlyingClient().PublicApi;
        var shipment = (await api.PostOrdersShipmentsAsync(id, new { app_slug = "smsa" })).GetProperty("data").GetProperty("id").GetString()!;
        // One refresh moves the shipment from created to in_transit before it is confirmed absent.
        await api.PostShipmentsRefreshAsync(id, shipment);

        var result = (await api.PostShipmentsConfirmAbsentAsync(id, shipment)).GetProperty("data");

        Assert.Equal("recipient_absent", result.GetProperty("status").GetString());
        // The tracking history keeps every status in order, with recipient_absent appended last.
        Assert.Equal(["created", "in_transit", "recipient_absent"], result.GetProperty("tracking").EnumerateArray().Select(t => t.GetProperty("status").GetString()));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PostShipmentsConfirmAbsentAsync(id, "nosuchshipment"));
    }

    [Fact]
    public async Task Shipment_documents_are_made_per_type_and_an_unknown_type_is_refused()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 10));
        var api = client.GetUnderlyingClient().PublicApi;
        var created = (await api.PostOrdersShipmentsAsync(id, new { app_slug = "smsa" })).GetProperty("data");
        var shipment = created.GetProperty("id").GetString()!;

        // Documents come back in the order of the requested types.
        var result = await api.PostShipmentsDocumentsAsync(id, shipment, new { types = new[] { "label", "invoice" } });

        var documents = result.GetProperty("documents");
        Assert.Equal(["label", "invoice"], documents.EnumerateArray().Select(d => d.GetProperty("type").GetString()));
        // The label is base64 text that contains the shipment's tracking number.
        var label = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(documents[0].GetProperty("content_base64").GetString()!));
        Assert.Contains(created.GetProperty("tracking_number").GetString()!, label);
        // Both documents are also kept on the shipment, as the shipment list shows.
        Assert.Equal(2, (await api.GetOrdersShipmentsAsync(id)).GetProperty("shipments")[0].GetProperty("documents").GetArrayLength());
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PostShipmentsDocumentsAsync(id, shipment, new { types = new[] { "poster" } }));
    }

    [Fact]
    public async Task Refreshing_a_shipment_advances_its_tracking_and_leaves_a_cancelled_one_as_it_is()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 10));
        var api = client.GetUnderlyingClient().PublicApi;
        var live = (await api.PostOrdersShipmentsAsync(id, new { app_slug = "smsa" })).GetProperty("data").GetProperty("id").GetString()!;
        var cancelled = (await api.PostOrdersShipmentsAsync(id, new { app_slug = "aramex" })).GetProperty("data").GetProperty("id").GetString()!;
        await api.PostShipmentsCancelAsync(id, cancelled);

        var statuses = new List<string?>();
        for (var i = 0; i < 4; i++)
        {
            // Each refresh advances one step, in_transit, out_for_delivery, delivered, and after
            // that the status stays delivered.
            statuses.Add((await api.PostShipmentsRefreshAsync(id, live)).GetProperty("data").GetProperty("status").GetString());
        }

        Assert.Equal(["in_transit", "out_for_delivery", "delivered", "delivered"], statuses);
        // Refresh does not advance a cancelled shipment.
        Assert.Equal("cancelled", (await api.PostShipmentsRefreshAsync(id, cancelled)).GetProperty("data").GetProperty("status").GetString());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PostShipmentsRefreshAsync("nosuchorder", live));
    }

    [Fact]
    public async Task Shipping_apps_depend_on_the_destination_and_payment_and_an_unknown_order_is_not_found()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var local = await NewOrderAsync(client, Order("Amal", 10));
        var abroad = await NewOrderAsync(client, Order("Badr", 30, paymentMethod: "card", country: "US"));
        var api = client.GetUnderlyingClient().PublicApi;

        // Keeps only the apps flagged available, since the response also lists apps that are not.
        static string[] Available(JsonElement apps) => apps.GetProperty("apps").EnumerateArray()
            .Where(a => a.GetProperty("available").GetBoolean()).Select(a => a.GetProperty("slug").GetString()!).ToArray();

        // A cash order to SA can use smsa and aramex; a card order to US can use only dhl.
        Assert.Equal(["smsa", "aramex"], Available(await api.GetOrdersShippingAppsAsync(local)));
        Assert.Equal(["dhl"], Available(await api.GetOrdersShippingAppsAsync(abroad)));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.GetOrdersShippingAppsAsync("nosuchorder"));
    }

    [Fact]
    public async Task Shipping_rates_are_quoted_per_available_carrier_and_a_non_positive_weight_is_refused()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var id = await NewOrderAsync(client, Order("Amal", 10, quantity: 2));
        var api = client.GetUnderlyingClient().PublicApi;

        // Without a body every available carrier is quoted for this two-item order: smsa 24 and
        // aramex 30.
        var byItems = await api.PostOrdersShippingRatesAsync(id);
        // Naming app_slug limits the quote to that one carrier, and weight_kg 3.2 gives 45 SAR
        // with 3 estimated days.
        var heavy = await api.PostOrdersShippingRatesAsync(id, new { weight_kg = 3.2, app_slug = "aramex" });

        Assert.Equal([("smsa", 24d), ("aramex", 30d)], byItems.GetProperty("rates").EnumerateArray()
            .Select(r => (r.GetProperty("app_slug").GetString(), r.GetProperty("price").GetDouble())));
        var rate = Assert.Single(heavy.GetProperty("rates").EnumerateArray());
        Assert.Equal((45d, "SAR", 3), (rate.GetProperty("price").GetDouble(), rate.GetProperty("currency").GetString(), rate.GetProperty("estimated_days").GetInt32()));
        // A weight of 0 is refused.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PostOrdersShippingRatesAsync(id, new { weight_kg = 0 }));
    }
}
