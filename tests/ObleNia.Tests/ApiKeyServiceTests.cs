using System.Net;
using ObleNia.Client;
using ObleNia.Infrastructure;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Tests;

public class ApiKeyServiceTests
{
    /// <summary>A stand-in, a signed-in client to seed it, and a plain HttpClient with options as an API-key caller has.</summary>
    private static async Task<(BaseCalrezoClient Api, HttpClient Http, CalrezoOptions Options)> StartAsync(string? branch = null)
    {
        var server = await StandInServer.StartAsync();
        var http = new HttpClient { BaseAddress = new Uri(server.BaseUrl) };
        return (await server.BaseClientAsync(), http, new CalrezoOptions { ApiKey = "key-1", Branch = branch, OrganizationId = "org-1" });
    }

    private sealed record Catalog(IReadOnlyList<IntegrationCatalogField> Fields) : IIntegrationCatalog;

    private static BranchRequest Branch(string ivId) =>
        new() { IvId = ivId, NameEn = $"Branch {ivId}", NameAr = $"فرع {ivId}", Location = new Location { Lat = 24.7, Lon = 46.7 } };

    private static SkuRequest Sku(string ivId, string branch, double price, double qty) =>
        new() { IvId = ivId, BranchIvId = branch, ProductIvId = "P1", Price = price, Qty = qty, Available = qty > 0 };

    [Fact]
    public async Task Brands_are_listed_with_the_key_and_refused_without_it()
    {
        var (api, http, options) = await StartAsync();
        foreach (var code in new[] { "NOVA", "ACME", "ZED" })
            await api.Brands.CreateAsync(new BrandRequest { BrandCode = code });

        var page = await new CalrezoBrandService(options, http).GetBrandsAsync(1, 2);

        Assert.Equal(["NOVA", "ACME"], page!.Data.Select(b => b.BrandCode));
        Assert.Equal((3, true), (page.TotalCount, page.HasNext));
        var refused = await Assert.ThrowsAsync<CalrezoIntegrationException>(() =>
            new CalrezoBrandService(new CalrezoOptions(), http).GetBrandsAsync());
        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
    }

    [Fact]
    public async Task Categories_are_listed_with_the_key()
    {
        var (api, http, options) = await StartAsync();
        await api.Categories.CreateAsync(new CategoryRequest { Code = "MED", NameEn = "Medicine" });
        await api.Categories.CreateAsync(new CategoryRequest { Code = "PAIN", NameEn = "Pain relief", Parent = "MED" });

        var page = await new CalrezoCategoryService(options, http).GetCategoriesAsync(2, 1);

        var pain = Assert.Single(page!.Data);
        Assert.Equal(("PAIN", "MED", 1), (pain.Code, pain.Parent, pain.Depth));
        Assert.Equal((2, false), (page.TotalCount, page.HasNext));
    }

    [Fact]
    public async Task Orders_are_created_read_and_listed()
    {
        var (_, http, options) = await StartAsync("B1");
        var orders = new CalrezoOrderService(options, http);
        OrderRequest Order(string customer, string external) => new()
        {
            CustomerName = customer, SourceTransactionId = external, TotalAmount = 50,
            Products = [new OrderProduct { Name = "Pen", ProductId = "P1", SkuId = "S1", Price = 25, Quantity = 2 }]
        };

        var sara = await orders.CreateOrderAsync(Order("Sara", "EXT-1"));
        await orders.CreateOrderAsync(Order("Omar", "EXT-2"));
        var read = await orders.GetOrderAsync(sara.Data.Id);
        var first = await orders.ListOrdersAsync(new OrderListRequest { Limit = 1, Sort = "created" });
        var external = await orders.ListOrdersAsync(new OrderListRequest { ExternalOrderId = "EXT-2", From = DateTime.UtcNow.ToString("yyyy-MM-dd") });

        Assert.True(sara.Success);
        Assert.Equal(("Sara", 2, "S1"), (read!.CustomerName, read.Products![0].Quantity, read.Products[0].SkuId));
        Assert.NotEqual(default, read.Created);
        Assert.Equal(["Sara"], first.Orders.Select(o => o.CustomerName));
        Assert.Equal((2, true), (first.Pagination.Total, first.Pagination.HasNext));
        Assert.Equal(["Omar"], external.Orders.Select(o => o.CustomerName));
        await Assert.ThrowsAsync<InvalidOperationException>(() => orders.GetOrderAsync("no-such-order"));
    }

    [Fact]
    public async Task Products_are_created_read_and_listed()
    {
        var (_, http, options) = await StartAsync("B1");
        var products = new CalrezoProductService(options, http);

        var pen = await products.CreateProduct(new ProductRequest { IvId = "P1", NameEn = "Insulin pen", IsEnabled = true });
        await products.CreateProduct(new ProductRequest { IvId = "P2", NameEn = "Insulin needle" });
        await products.CreateProduct(new ProductRequest { IvId = "P3", NameEn = "Plaster", IsEnabled = true });
        var read = await products.GetProductAsync("P1");
        var active = await products.ListProductsAsync(new ProductListRequest { Search = "insulin", Status = "active" });

        Assert.Equal((true, "P1"), (pen.Success, pen.Data.IvId));
        Assert.Equal(("Insulin pen", pen.Data.Id), (read!.NameEn, read.Id));
        Assert.Equal(["P1"], active.Data.Select(p => p.IvId));
        var duplicate = await Assert.ThrowsAsync<CalrezoIntegrationException>(() =>
            products.CreateProduct(new ProductRequest { IvId = "P1" }));
        Assert.Equal((HttpStatusCode.Conflict, "CONFLICT"), (duplicate.StatusCode, duplicate.ErrorCode));
        Assert.Contains("P1", duplicate.Message);
    }

    [Fact]
    public async Task Branches_are_created_read_and_listed()
    {
        var (_, http, options) = await StartAsync("olaya");
        var branches = new CalrezoBranchService(options, http);

        var olaya = await branches.CreateBranch(Branch("olaya"));
        await branches.CreateBranch(Branch("malaz"));
        await branches.CreateBranch(Branch("hamra"));
        var read = await branches.GetBranchAsync("malaz");
        var page = await branches.ListBranchesAsync(new BranchListRequest { Limit = 1, Search = "a" });

        Assert.Equal((true, "olaya"), (olaya.Success, olaya.Data.IvId));
        Assert.Equal(("Branch malaz", 24.7), (read!.NameEn, read.Location.Lat));
        Assert.Equal(["olaya"], page.Branches.Select(b => b.IvId));
        Assert.Equal((3, true), (page.Pagination!.Total, page.Pagination.HasNext));
        var missing = await Assert.ThrowsAsync<CalrezoIntegrationException>(() => branches.GetBranchAsync("nowhere"));
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
    }

    [Fact]
    public async Task Skus_are_created_read_listed_and_restocked_in_the_configured_branch()
    {
        var (_, http, options) = await StartAsync("B1");
        var skus = new CalrezoSkuService(options, http);

        var created = await skus.CreateSku(Sku("S1", "B1", 10, 20));
        await skus.CreateSku(Sku("S1", "B2", 12, 3));
        await skus.CreateSku(Sku("S2", "B1", 7, 0));
        var read = await skus.GetSkuAsync("S1");
        var found = await skus.ListSkusAsync(new SkuListRequest { Search = "S1" });
        var restocked = await skus.UpdateSkuStockAsync("S2", new SkuStockUpdateRequest { IvId = "S2", BranchIvId = "B1", Qty = 5 });
        var after = await skus.GetSkuAsync("S2");

        Assert.Equal(("S1", 20), (created.Data!.IvId, created.Data.Qty));
        Assert.Equal(("B1", 10.0), (read!.BranchIvId, read.Price!.Value));
        Assert.Equal([("S1", "B1")], found.Items.Select(s => (s.IvId!, s.BranchIvId!)));
        Assert.Equal("S2", restocked.Data.IvId);
        Assert.Equal((5.0, true), (after!.Qty!.Value, after.Available));
        await Assert.ThrowsAsync<ArgumentException>(() =>
            skus.UpdateSkuStockAsync(" ", new SkuStockUpdateRequest { IvId = "S2", BranchIvId = "B1" }));
    }

    [Fact]
    public async Task A_batch_runs_the_named_integrations_of_the_configured_organisation()
    {
        var (_, http, options) = await StartAsync("B1");

        var result = await new CalrezoBatchService(options, http).ExecuteBatchAsync(new BatchExecuteRequest { Slugs = ["salla", "amazon"] });

        Assert.Equal((2, 1, 1), (result.TotalRequests, result.Successful, result.Failed));
        Assert.Equal([("salla", true), ("amazon", false)], result.Results!.Select(r => (r.Slug, r.Success)));
        var otherOrg = new CalrezoBatchService(new CalrezoOptions { ApiKey = "key-1", OrganizationId = "org-2" }, http);
        var refused = await Assert.ThrowsAsync<CalrezoIntegrationException>(() =>
            otherOrg.ExecuteBatchAsync(new BatchExecuteRequest { Slugs = ["salla"] }));
        Assert.Equal(HttpStatusCode.NotFound, refused.StatusCode);
    }

    [Fact]
    public async Task Queued_jobs_are_read_and_counted_with_the_key()
    {
        var (api, http, options) = await StartAsync("B1");
        var queued = await api.Queue.EnqueueAsync("/api/v1/integrations/org-1/execute-batch", new BatchExecuteRequest { Slugs = ["zid"] });
        await api.Queue.EnqueueAsync("/api/v1/integrations/org-2/execute-batch", new BatchExecuteRequest { Slugs = ["zid"] });
        var batch = new CalrezoBatchService(options, http);

        var job = await batch.GetJobStatusAsync(queued.JobId);
        var metrics = await batch.GetMetricsAsync();

        Assert.Equal(("completed", "/api/v1/integrations/org-1/execute-batch"), (job.Status, job.Type));
        Assert.Equal("1", job.Result!["successful"].ToString());
        Assert.Equal((2L, 1L, 1L), (metrics.Enqueued, metrics.Processed, metrics.Failed));
        await Assert.ThrowsAsync<ArgumentException>(() => batch.GetJobStatusAsync(" "));
    }

    [Fact]
    public async Task Discovery_hands_each_catalog_field_its_enabled_integration_and_skips_what_has_no_config()
    {
        var (_, http, options) = await StartAsync("B1");
        http.DefaultRequestHeaders.Add("X-API-Key", options.ApiKey);
        var catalog = new Catalog([new("salla"), new("noon"), new("amazon")]);

        var found = await new CalrezoIntegrationConfigurationService(options, catalog, http).DiscoverAsync();
        var otherOrg = await new CalrezoIntegrationConfigurationService(new CalrezoOptions { OrganizationId = "org-2" }, catalog, http).DiscoverAsync();

        Assert.Equal(["salla", "noon", "amazon"], found.Fields.Select(f => f.Slug));
        Assert.Equal("60", found.Fields[0].Integration!.Config.Single(c => c.GenericCode == "sync_interval_minutes").NameEn);
        Assert.Equal("true", found.Fields[1].Integration!.Config.Single(c => c.GenericCode == "enabled").NameEn);
        Assert.Null(found.Fields[2].Integration);
        Assert.Empty(found.Skipped);
        Assert.Equal(["salla", "zid", "noon"], otherOrg.Skipped.Select(s => s.Slug));
        Assert.Empty(otherOrg.Fields[0].Integration!.Config);

        // One config request timing out marks that integration skipped; discovery goes on.
        var stalling = new HttpClient(new StallingHandler("/noon/config")) { BaseAddress = http.BaseAddress, Timeout = TimeSpan.FromSeconds(1) };
        stalling.DefaultRequestHeaders.Add("X-API-Key", options.ApiKey);
        var timedOut = await new CalrezoIntegrationConfigurationService(options, catalog, stalling).DiscoverAsync();
        Assert.Equal(["noon"], timedOut.Skipped.Select(s => s.Slug));
        Assert.NotNull(timedOut.Fields[0].Integration);
    }

    /// <summary>Never answers a request whose path ends with <paramref name="path"/>; passes the rest on.</summary>
    private sealed class StallingHandler(string path) : DelegatingHandler(new HttpClientHandler())
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request.RequestUri!.AbsolutePath.EndsWith(path))
                await Task.Delay(Timeout.Infinite, cancellationToken);
            return await base.SendAsync(request, cancellationToken);
        }
    }

    [Fact]
    public async Task Health_and_ping_answer_with_the_key_and_branch()
    {
        var (_, http, options) = await StartAsync("B1");
        var batch = new CalrezoBatchService(options, http);

        var health = await batch.GetHealthAsync();
        var ping = await batch.PingAsync();

        Assert.Equal("healthy", health.Status);
        Assert.Equal("pong", ping.Message);
    }
}
