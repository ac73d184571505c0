/*
 * Tests SKU handling through both the fluent Skus() builders and the typed SkUs service, each
 * against a fresh server. A SKU is identified by its IvId together with a branch, so the same IvId
 * can exist in several branches, and reads, updates and deletes target one branch.
 * ClientWithSkusAsync seeds three rows used by most tests: S1 in B1 (price 10, qty 20), S1 in B2
 * (price 12, qty 3), and S2 in B1 for product P2 (price 7, qty 0).
 */
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Tests;

public class SkuTests
{
    /// <summary>
    /// Every request gets reorder threshold 5, and Available follows the quantity, so a quantity of
    /// 0 seeds an unavailable SKU.
    /// </summary>
    private static SkuRequest Request(string ivId, string branch, double price, double qty, string product = "P1") =>
        new() { IvId = ivId, BranchIvId = branch, ProductIvId = product, Price = price, Qty = qty, ReorderThreshold = 5, Available = qty > 0 };

    /// <summary>
    /// Returns the client undisposed; each caller disposes it.
    /// </summary>
    private static async Task<CalrezoClient> ClientWithSkusAsync(StandInServer server)
    {
        var client = await server.ClientAsync();
        var skus = client.GetUnderlyingClient().SkUs;
        await skus.CreateAsync(Request("S1", "B1", 10, 20));
        await skus.CreateAsync(Request("S1", "B2", 12, 3));
        await skus.CreateAsync(Request("S2", "B1", 7, 0, "P2"));
        return client;
    }

    [Fact]
    public async Task Create_through_the_builder_and_the_typed_service()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        // The product must exist first; the SKU stores the product's server id, not P1.
        var product = await client.GetUnderlyingClient().Products.CreateAsync(new ProductRequest { IvId = "P1", NameEn = "Insulin pen" });

        // WithStock takes the quantity, then the maximum quantity.
        var built = await client.Skus().Create().ForProduct("P1").InBranch("B1").WithIvId("S1")
            .WithPrice(10.5).WithStock(20, 40).WithReorderThreshold(5).AsAvailable().WithBarcode("0123")
            .WithMarketplaceIds(m => m.Amazon("AMZ-1", "B0001").Noon("N1")).ExecuteAsync();
        // The same IvId in another branch is not a duplicate.
        var typed = await client.GetUnderlyingClient().SkUs.CreateAsync(Request("S1", "B2", 12, 3));

        Assert.Equal(("S1", product.Id, 10.5, 20.0, 40.0), (built.IvId, built.ProductId, built.Price!.Value, built.Qty!.Value, built.MaxQty!.Value));
        Assert.True(built.Available);
        Assert.Equal(("AMZ-1", "B0001", "N1"), (built.AmazonSku, built.AmazonAsin, built.NoonNsku));
        Assert.NotEqual(default, built.Created);
        Assert.Equal(12, typed.Price);
        // Repeating S1 in B1 conflicts, and the builder wraps the conflict exception in an
        // InvalidOperationException.
        var duplicate = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            client.Skus().Create().ForProduct("P1").InBranch("B1").WithIvId("S1").ExecuteAsync());
        Assert.IsType<CalrezoConflictException>(duplicate.InnerException);
    }

    [Fact]
    public async Task Get_reads_the_sku_of_the_branch_asked_for()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await ClientWithSkusAsync(server);
        var skus = client.GetUnderlyingClient().SkUs;

        var inB2 = await skus.GetByIvIdAsync("S1", "B2");
        // Without a branch the lookup finds S2 wherever it is stored, which here is only B1.
        var anyBranch = await skus.GetByIvIdAsync("S2");

        Assert.Equal((12.0, 3.0), (inB2.Price!.Value, inB2.Qty!.Value));
        Assert.Equal(7, anyBranch.Price);
        // S2 exists only in B1.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => skus.GetByIvIdAsync("S2", "B2"));
    }

    [Fact]
    public async Task Update_changes_one_branch_only()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await ClientWithSkusAsync(server);
        var skus = client.GetUnderlyingClient().SkUs;

        var updated = await client.Skus().Update("S1", "B1").WithPrice(9).WithStock(15, 30).WithGtin("G1").ExecuteAsync();
        // This update sets only Buffer, and the assertions show the price stays 7, so fields left
        // unset do not overwrite stored values.
        var typed = await skus.UpdateAsync("S2", new SkuRequest { IvId = "S2", BranchIvId = "", ProductIvId = "", Buffer = 2 });

        Assert.Equal((9.0, 15.0, 30.0, "G1"), (updated.Price!.Value, updated.Qty!.Value, updated.MaxQty!.Value, updated.Gtin));
        // Updating S1 in B1 left S1 in B2 at price 12 and qty 3.
        Assert.Equal((12.0, 3.0), ((await skus.GetByIvIdAsync("S1", "B2")).Price!.Value, (await skus.GetByIvIdAsync("S1", "B2")).Qty!.Value));
        Assert.Equal((2.0, 7.0), (typed.Buffer!.Value, typed.Price!.Value));
        // There is no S2 in B2 to update.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Skus().Update("S2", "B2").WithPrice(1).ExecuteAsync());
    }

    [Fact]
    public async Task Stock_sets_quantity_and_availability()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await ClientWithSkusAsync(server);

        // Setting quantity 8 on the sold-out S2 makes it available again.
        var restocked = await client.Skus().UpdateStock("S2", "B1").SetQuantity(8).ExecuteAsync();
        // Marking S1 in B2 out of stock sets its quantity to 0 and clears availability.
        var soldOut = await client.Skus().UpdateStock("S1", "B2").MarkAsOutOfStock().ExecuteAsync();
        // SetAvailability(false) hides S1 in B1 and keeps its 20 units.
        var hidden = await client.Skus().UpdateStock("S1", "B1").SetAvailability(false).ExecuteAsync();

        Assert.Equal((8.0, true), (restocked.Qty!.Value, restocked.Available));
        Assert.Equal((0.0, false), (soldOut.Qty!.Value, soldOut.Available));
        Assert.Equal((20.0, false), (hidden.Qty!.Value, hidden.Available));
        // A stock update that sets nothing is refused with InvalidOperationException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => client.Skus().UpdateStock("S1", "B1").ExecuteAsync());
    }

    [Fact]
    public async Task Delete_removes_one_branch_only()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await ClientWithSkusAsync(server);
        var skus = client.GetUnderlyingClient().SkUs;

        Assert.True(await client.Skus().Delete("S1", "B1").ExecuteAsync());
        await skus.DeleteAsync("S2", "B1");

        // Only S1 in B2 is left; the copy in the other branch was not touched.
        Assert.Equal(["B2"], (await skus.ListAsync(new SkuListRequest())).Items.Select(s => s.BranchIvId));
        // Deleting the same row again finds nothing.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Skus().Delete("S1", "B1").ExecuteAsync());
    }

    [Fact]
    public async Task List_one_page_with_filters_and_stats()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await ClientWithSkusAsync(server);

        // In B1 only S1 is available, because S2 has qty 0.
        var available = await client.Skus().Query().InBranch("B1").AvailableOnly().ExecuteAsync();
        // Low stock means at or below threshold 5, which selects S1@B2 (qty 3) and S2@B1 (qty 0):
        // 2 items, one per page, and page 2 holds S2 with no next page. The stats describe that
        // filtered set, with 1 available, 1 out of stock, and total value 12×3 + 7×0 = 36.
        var low = await client.Skus().Query().LowStockOnly().Take(1).Page(2).ExecuteAsync();
        var product = await client.Skus().Query().ForProduct("P2").ExecuteAsync();

        Assert.Equal(("S1", 20.0), (Assert.Single(available.Items).IvId!, available.Items[0].Qty!.Value));
        Assert.Equal(("S2", 2, 2, false), (Assert.Single(low.Items).IvId!, low.TotalItems, low.TotalPages, low.HasNext));
        Assert.Equal((2L, 1L, 2L, 1L, 36.0), (low.Stats!.Total, low.Stats.Available, low.Stats.LowStock, low.Stats.OutOfStock, low.Stats.TotalValue));
        Assert.Equal("S2", Assert.Single(product.Items).IvId);
        // Take(0) is refused as soon as it is set.
        Assert.Throws<ArgumentOutOfRangeException>(() => client.Skus().Query().Take(0));
    }

    [Fact]
    public async Task Enumerate_all_pages()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await ClientWithSkusAsync(server);

        var all = new List<string>();
        // A limit of 2 over three rows forces a second page; ListAllAsync follows the pages and
        // yields the rows in order.
        await foreach (var sku in client.GetUnderlyingClient().SkUs.ListAllAsync(new SkuListRequest { Limit = 2 }))
        {
            all.Add($"{sku.IvId}@{sku.BranchIvId}");
        }

        Assert.Equal(["S1@B1", "S1@B2", "S2@B1"], all);
    }

    [Fact]
    public async Task Bulk_creates_new_and_updates_known_skus()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await ClientWithSkusAsync(server);
        var api = client.GetUnderlyingClient();

        // The bulk body uses snake_case keys. S1@B1 already exists and is updated to qty 4, and S3
        // gives a product and a price and is created. S4 gives neither and is the one failure.
        var reply = await api.PublicApi.PostSkusBulkAsync(new
        {
            skus = new object[]
            {
                new { iv_id = "S1", branch_iv_id = "B1", qty = 4 },
                new { iv_id = "S3", branch_iv_id = "B2", product_iv_id = "P3", price = 5.5, qty = 1 },
                new { iv_id = "S4", branch_iv_id = "B2", qty = 1.5 }
            }
        });

        var data = reply.GetProperty("data");
        Assert.Equal((1, 1, 1), (data.GetProperty("created").GetInt32(), data.GetProperty("updated").GetInt32(), data.GetProperty("failed").GetInt32()));
        Assert.Equal(4, (await api.SkUs.GetByIvIdAsync("S1", "B1")).Qty);
        Assert.Equal(5.5, (await api.SkUs.GetByIvIdAsync("S3", "B2")).Price);
    }

    [Fact]
    public async Task Price_feed_is_computed_from_the_available_skus()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await ClientWithSkusAsync(server);

        // Only available SKUs count: P1 has S1@B1 (10, qty 20) and S1@B2 (12, qty 3), giving min
        // 10, max 12 and qty 23. The only SKU of P2 is unavailable, so the feed has no item for
        // P2.
        var feed = await client.GetUnderlyingClient().PublicApi.GetSkusFeedPricesAsync();

        var item = Assert.Single(feed.GetProperty("items").EnumerateArray());
        Assert.Equal("P1", item.GetProperty("product_iv_id").GetString());
        Assert.Equal((10.0, 12.0, 23), (item.GetProperty("min_price").GetDouble(), item.GetProperty("max_price").GetDouble(), item.GetProperty("qty").GetInt32()));
    }
}
