/*
 * Tests the fluent batch and quick-setup helpers of CalrezoClient, each against a fresh server.
 * Results are checked in two places: the returned summary, and the stored data listed afterwards
 * through the typed client from GetUnderlyingClient. The batch test covers stopping at the first
 * error, continuing past errors, and a timeout for each operation. The quick-setup tests check the
 * probe that counts existing products and branches, and check that sample seeding creates data
 * only when none is there.
 */
using ObleNia.Client;
using ObleNia.Configuration;
using ObleNia.Exceptions;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Tests;

public class QuickSetupTests
{
    [Fact]
    public async Task A_batch_creates_in_order_and_stops_on_the_first_error_unless_told_to_continue()
    {
        var server = await StandInServer.StartAsync();
        // The fluent client wraps a typed client; the typed services read back the stored state
        // for the assertions.
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient();

        // Products and the branch come before the SKUs that refer to them by IvId, and the batch
        // runs the operations in that order; all five must succeed.
        var done = await client.Batch().WithTimeout(TimeSpan.FromSeconds(30))
            .CreateProduct(p => p.WithId("P1").WithName("Insulin pen").WithPrice(100))
            .CreateProduct(p => p.WithId("P2").WithName("Plaster").WithPrice(8))
            .CreateBranch(b => b.WithId("B1").WithName("Olaya", "العليا").AtLocation(24.69, 46.68))
            .CreateSku(s => s.ForProduct("P1").InBranch("B1").WithIvId("S1").WithPrice(110).WithStock(5))
            .CreateSku(s => s.ForProduct("P2").InBranch("B1").WithIvId("S2").WithPrice(9).WithStock(40))
            .ExecuteAsync();
        // P1 already exists, so the first operation fails and B2 is never attempted: 0 succeeded,
        // 1 failed, and B2 is absent from the final branch list.
        var stopped = await client.Batch()
            .CreateProduct(p => p.WithId("P1").WithName("Again"))
            .CreateBranch(b => b.WithId("B2").WithName("Malaz", "الملز").AtLocation(24.66, 46.73))
            .ExecuteAsync();
        // The same duplicate fails here, but WithContinueOnError lets branch B3 still be created:
        // 1 succeeded, 1 failed.
        var continued = await client.Batch().WithContinueOnError()
            .CreateProduct(p => p.WithId("P1").WithName("Again"))
            .CreateBranch(b => b.WithId("B3").WithName("Nakheel", "النخيل").AtLocation(24.75, 46.63))
            .ExecuteAsync();
        // The blocking sleep in the request callback delays each product POST by one second and
        // lets other requests pass at normal speed.
        await using var slow = await server.ClientAsync(configure: b => b.WithRequestLogging(r =>
        {
            if (r.Method == HttpMethod.Post && r.RequestUri!.OriginalString.EndsWith("/products")) Thread.Sleep(1000);
        }, null!));
        // With a 500 ms limit the slowed product call fails as a TimeoutException, and
        // continue-on-error still lets B4 through. The product list below shows that P3 was not
        // stored.
        var timedOut = await slow.Batch().WithContinueOnError().WithTimeout(TimeSpan.FromMilliseconds(500))
            .CreateProduct(p => p.WithId("P3").WithName("Late"))
            .CreateBranch(b => b.WithId("B4").WithName("Rawdah", "الروضة").AtLocation(24.73, 46.77))
            .ExecuteAsync();

        Assert.Equal((true, 5, 0), (done.Success, done.SuccessfulOperations, done.FailedOperations));
        Assert.Equal(["S1", "S2"], done.Results.OfType<SkuResponse>().Select(s => s.IvId).Order());
        Assert.Equal((false, 0, 1, BatchOperationType.CreateProduct), (stopped.Success, stopped.SuccessfulOperations, stopped.FailedOperations, stopped.Errors.Single().OperationType));
        Assert.Equal((false, 1, 1), (continued.Success, continued.SuccessfulOperations, continued.FailedOperations));
        Assert.Equal((1, 1), (timedOut.SuccessfulOperations, timedOut.FailedOperations));
        Assert.IsType<TimeoutException>(timedOut.Errors.Single().Exception);
        // Sorted by IvId, so products[0] is P1 and products[1] is P2, matching the SKU rows
        // compared below.
        var products = (await api.Products.ListAsync(new ProductListRequest())).Data.OrderBy(p => p.IvId).ToList();
        Assert.Equal(["P1", "P2"], products.Select(p => p.IvId));
        // B2 is missing because the stopped batch never reached it.
        Assert.Equal(["B1", "B3", "B4"], (await api.Branches.ListAsync(new BranchListRequest())).Branches.Select(b => b.IvId).Order());
        var skus = (await api.SkUs.ListAsync(new SkuListRequest())).Data.OrderBy(s => s.IvId);
        // Each SKU's ProductId is the server id of the product whose IvId the builder named, so
        // ForProduct resolves to the stored product. The prices are the SKU prices (110 and 9),
        // not the product prices.
        Assert.Equal([("S1", "B1", 110.0, products[0].Id), ("S2", "B1", 9.0, products[1].Id)], skus.Select(s => (s.IvId, s.BranchIvId, s.Price!.Value, s.ProductId)));
        // A zero timeout is refused as soon as it is set.
        Assert.Throws<ArgumentOutOfRangeException>(() => client.Batch().WithTimeout(TimeSpan.Zero));
    }

    [Fact]
    public async Task Quick_setup_check_counts_the_products_and_branches_already_there()
    {
        var server = await StandInServer.StartAsync();
        // Built without signing in; QuickSetupAsync takes the token itself, and the typed calls
        // that follow it succeed.
        using var api = new BaseCalrezoClient(new CalrezoConfigurationBuilder().WithBaseUrl(server.BaseUrl).Build());

        // A token that is not shaped like a JWT fails as an initialization error.
        await Assert.ThrowsAsync<CalrezoInitializationException>(() => api.QuickSetupAsync("not-a-jwt"));
        var empty = await api.QuickSetupAsync(StandInServer.Jwt);
        foreach (var id in new[] { "P1", "P2", "P3" })
            await api.Products.CreateAsync(new ProductRequest { IvId = id, NameEn = id });
        foreach (var id in new[] { "B1", "B2" })
            await api.Branches.CreateAsync(new BranchRequest { IvId = id, NameEn = id, NameAr = id, Location = new Location { Lat = 24.7, Lon = 46.7 } });
        // Three products and two branches now exist, so neither setup flag is set.
        var seeded = await api.QuickSetupAsync(StandInServer.Jwt);

        Assert.Equal((true, 0, 0, true, true), (empty.Success, empty.ExistingProductCount, empty.ExistingBranchCount, empty.NeedsProductSetup, empty.NeedsBranchSetup));
        Assert.Equal((true, 3, 2, false, false), (seeded.Success, seeded.ExistingProductCount, seeded.ExistingBranchCount, seeded.NeedsProductSetup, seeded.NeedsBranchSetup));
        Assert.False(seeded.HasErrors);
    }

    [Fact]
    public async Task Quick_setup_seeds_sample_products_branches_and_skus_once()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient();

        // Three sample products times two branches gives six automatic SKUs. The Configure
        // callbacks set defaults such as VAT, barcode, sitemap priority, status, location and
        // working hours for every sample item.
        var first = await client.QuickSetup().WithSampleProducts(3).WithSampleBranches(2).CreateSkusAutomatically()
            .WithTimeout(TimeSpan.FromSeconds(30))
            .ConfigureProducts(c => c.WithVatPercentage(0.1).WithDefaultBarcode(() => "6281000000001").WithDefaultSitemapPriority(0.8))
            .ConfigureBranches(c => c.WithDefaultStatus(BranchStatus.Published).WithLocation(24.7, 46.7)
                .WithDefaultWorkingHours(w => w.Monday("09:00", "17:00")))
            .ExecuteAsync(StandInServer.Jwt);
        // The data from the first run is already there, so this run reports 3 and 2 as existing
        // and creates nothing.
        var second = await client.QuickSetup().WithSampleProducts(3).WithSampleBranches(2).CreateSkusAutomatically()
            .ExecuteAsync(StandInServer.Jwt);

        Assert.True(first.Success, string.Join("; ", first.Errors.Select(e => e.Message)));
        Assert.Equal((0, 0, 3, 2, 6), (first.ExistingProductCount, first.ExistingBranchCount, first.CreatedProductCount, first.CreatedBranchCount, first.CreatedSkuCount));
        Assert.Equal((true, 3, 2, 0, 0, 0), (second.Success, second.ExistingProductCount, second.ExistingBranchCount, second.CreatedProductCount, second.CreatedBranchCount, second.CreatedSkuCount));
        // Sample IvIds carry a three-digit number counting from 001.
        var product = await api.Products.GetByIvIdAsync("SAMPLE-PROD-002");
        Assert.Equal(("Sample Product 2", 70.0, 0.1, 0.8), (product.NameEn, product.AveragePrice!.Value, product.VatValue!.Value, product.SitemapPriority!.Value));
        var branch = (await api.Branches.GetByIvIdAsync("SAMPLE-BRANCH-001"))!;
        Assert.Equal(("Published", 24.7, "09:00"), (branch.Status, branch.Location.Lat, branch.WorkingHours!.Monday!.Open));
        var skus = (await api.SkUs.ListAsync(new SkuListRequest())).Data;
        Assert.Equal(6, skus.Count);
        // A sample SKU's IvId joins the product and branch IvIds with a dash, and the SKU carries
        // the product default barcode set in the first run.
        Assert.Contains(skus, s => s.IvId == "SAMPLE-PROD-003-SAMPLE-BRANCH-002" && s.BranchIvId == "SAMPLE-BRANCH-002" && s.Price == 80 && s.Barcode == "6281000000001");
        // More than 100 sample products is refused as soon as it is set.
        Assert.Throws<ArgumentOutOfRangeException>(() => client.QuickSetup().WithSampleProducts(101));
    }
}
