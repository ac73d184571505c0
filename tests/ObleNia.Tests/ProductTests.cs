/*
 * Exercises product catalogue operations through three layers of one client: the fluent builders
 * from client.Products(), the typed Products service that takes ProductRequest and returns product
 * models, and raw PublicApi calls that send anonymous objects and return JSON. Each test starts
 * its own server; some use the disposable client wrapper, others BaseClientAsync for the
 * underlying client. Beyond create, read, update, delete and paging, it covers the stream
 * processor's filtering, concurrency, item limit, error collection and timeout, along with bulk
 * upsert, CSV export, description drafts and photo attachment.
 */
using System.Text.Json;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Tests;

public class ProductTests
{
    /// <summary>
    /// Builds an enabled product whose barcode repeats its iv id; price, VAT and other fields are
    /// left unset.
    /// </summary>
    private static ProductRequest Request(string ivId, string name, bool refrigerated = false) =>
        new() { IvId = ivId, NameEn = name, IsEnabled = true, IsRefrigerated = refrigerated, Barcode = ivId };

    [Fact]
    public async Task Create_through_the_builder_and_the_typed_service()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();

        // WithPrice(100, 15) sets a 15 percent VAT, so VatValue reads 0.15 and the after-VAT price
        // is 100 × 1.15 = 115. As asserted below, the builder uses the id P1 as the barcode and
        // leaves IsShippable false.
        var built = await client.Products().Create()
            .WithId("P1").WithName("Insulin pen", "قلم").WithPrice(100, 15).WithBrand("B1")
            .AsRefrigerated().AsPrescriptionOnly()
            .WithAttributes(a => a.Gtin("0123").Generics("insulin").IsBreakable())
            .ExecuteAsync();
        var typed = await client.GetUnderlyingClient().Products.CreateAsync(Request("P2", "Plaster"));

        Assert.Equal("P1", built.Barcode);
        Assert.Equal(0.15, built.VatValue);
        // Compared to 6 decimal places because the after-VAT price is a double.
        Assert.Equal(115, built.AveragePriceAfterVat!.Value, 6);
        Assert.True(built.IsRefrigerated && built.IsPom && built.IsBreakable && built.IsEnabled);
        Assert.False(built.IsShippable);
        Assert.Equal(["insulin"], built.Generics!);
        Assert.Equal("Plaster", typed.NameEn);
        Assert.NotEqual(built.Id, typed.Id);
        // A second create with the same iv id P1 is a conflict.
        await Assert.ThrowsAsync<CalrezoConflictException>(() =>
            client.Products().Create().WithId("P1").WithName("Again").ExecuteAsync());
    }

    [Fact]
    public async Task Get_by_iv_id_on_both_routes()
    {
        var server = await StandInServer.StartAsync();
        var api = await server.BaseClientAsync();
        await api.Products.CreateAsync(Request("P1", "Insulin pen"));
        await api.Products.CreateAsync(Request("P2", "Plaster"));

        // Three reads by iv id: the typed service, the raw iv route and the plain v1 route. All of
        // them must resolve to the records created above.
        var typed = await api.Products.GetByIvIdAsync("P2");
        var raw = await api.PublicApi.GetProductsIvAsync("P1");
        var plain = await api.PublicApi.GetV1Products2Async("P2");

        Assert.Equal("Plaster", typed.NameEn);
        Assert.Equal("Insulin pen", raw.GetProperty("name_en").GetString());
        Assert.Equal(typed.Id, plain.GetProperty("id").GetString());
        // An unknown iv id throws not-found from the typed service.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.Products.GetByIvIdAsync("P9"));
    }

    [Fact]
    public async Task Update_changes_only_the_fields_set()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient();
        await api.Products.CreateAsync(Request("P1", "Insulin pen", refrigerated: true));
        await api.Products.CreateAsync(Request("P2", "Plaster"));

        // Sets only price 80, disabled and a description on P1. With VAT 15 the after-VAT price is
        // 80 × 1.15 = 92, while the name and refrigerated flag keep their created values.
        var updated = await client.Products().Update("P1").WithPrice(80).Disable()
            .WithAttributes(a => a.Description("Pre-filled pen").Vat(15, 80)).ExecuteAsync();
        // The typed update sends a whole ProductRequest but only the name is asserted; the raw put
        // afterwards sets is_shippable alone.
        var typed = await api.Products.UpdateAsync("P2", new ProductRequest { IvId = "P2", NameEn = "Soft plaster" });
        await api.PublicApi.PutV1ProductsAsync("P2", new { is_shippable = true });

        // Rounded to 6 places because 80 × 1.15 is not exact in a double.
        Assert.Equal(("Insulin pen", 80.0, 92.0), (updated.NameEn!, updated.AveragePrice!.Value, Math.Round(updated.AveragePriceAfterVat!.Value, 6)));
        Assert.False(updated.IsEnabled);
        Assert.True(updated.IsRefrigerated);
        Assert.Equal("Pre-filled pen", updated.DescEn);
        Assert.Equal("Soft plaster", typed.NameEn);
        Assert.True((await api.Products.GetByIvIdAsync("P2")).IsShippable);
        // Updating an unknown iv id is not-found.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Products().Update("P9").WithPrice(1).ExecuteAsync());
    }

    [Fact]
    public async Task Delete_on_every_route()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient();
        foreach (var iv in new[] { "P1", "P2", "P3" })
        {
            await api.Products.CreateAsync(Request(iv, iv));
        }

        // Each of the three delete routes removes one product; the builder's delete reports true.
        Assert.True(await client.Products().Delete("P1").ExecuteAsync());
        await api.Products.DeleteAsync("P2");
        await api.PublicApi.DeleteV1ProductsAsync("P3");

        // An empty list shows all three routes deleted, and deleting P1 again is not-found.
        Assert.Empty((await api.Products.ListAsync(new ProductListRequest())).Data);
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Products().Delete("P1").ExecuteAsync());
    }

    [Fact]
    public async Task List_one_page_with_filters()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient();
        await api.Products.CreateAsync(Request("P1", "Insulin pen", refrigerated: true));
        await api.Products.CreateAsync(Request("P2", "Insulin vial", refrigerated: true));
        await api.Products.CreateAsync(Request("P3", "Insulin needles"));

        // All three products match "insulin"; only P1 and P2 are refrigerated. Sorted by name_en,
        // "Insulin pen" comes before "Insulin vial", so page 2 with one item per page is P2.
        // TotalCount 2 counts every filtered match, and HasNext is false because page 2 of 2 is
        // the last.
        var page = await client.Products().Query().SearchFor("insulin").RefrigeratedOnly().EnabledOnly()
            .OrderBy("name_en").Page(2).Take(1).ExecuteAsync();
        // The raw search "needle" matches only "Insulin needles", which is P3.
        var raw = await api.PublicApi.GetV1ProductsAsync(search: "needle");

        Assert.Equal(["P2"], page.Data.Select(p => p.IvId));
        Assert.Equal((2, 2, false), (page.Page, page.TotalCount, page.HasNext));
        Assert.Equal("P3", raw.GetProperty("data")[0].GetProperty("iv_id").GetString());
        // Take(0) throws at once, before any request is made.
        Assert.Throws<ArgumentOutOfRangeException>(() => client.Products().Query().Take(0));
    }

    [Fact]
    public async Task Enumerate_all_pages()
    {
        var server = await StandInServer.StartAsync();
        var api = await server.BaseClientAsync();
        foreach (var iv in new[] { "P1", "P2", "P3" })
        {
            await api.Products.CreateAsync(Request(iv, iv));
        }

        var all = new List<string>();
        // Limit 2 splits the three products into pages of 2 and 1; ListAllAsync follows the pages
        // and yields the items in order.
        await foreach (var product in api.Products.ListAllAsync(new ProductListRequest { Limit = 2 }))
        {
            all.Add(product.IvId);
        }

        Assert.Equal(["P1", "P2", "P3"], all);
    }

    [Fact]
    public async Task Stream_filters_processes_and_stops_at_the_limit()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        foreach (var iv in new[] { "P1", "X2", "P3", "P4", "P5" })
        {
            await client.GetUnderlyingClient().Products.CreateAsync(Request(iv, iv));
        }

        var seen = new System.Collections.Concurrent.ConcurrentBag<string>();
        // Where drops X2, and Take(3) stops after P1, P3 and P4, so P5 is never processed. The
        // first processor records every taken item, including P3; the second throws on P3, so P3
        // counts as one error while P1 and P4 succeed. With concurrency 2 the finish order varies,
        // so results go into a concurrent bag and are compared sorted.
        var result = await client.Products().Stream()
            .Where(p => p.IvId.StartsWith('P'))
            .Process(p => { seen.Add(p.IvId); return Task.CompletedTask; })
            .Process(p => p.IvId == "P3" ? throw new InvalidOperationException("bad") : Task.CompletedTask)
            .WithConcurrency(2).Take(3).ProcessAllAsync();

        Assert.Equal(["P1", "P3", "P4"], seen.Order());
        Assert.Equal((2, 1, false), (result.SuccessCount, result.ErrorCount, result.WasCancelled));
        // The single error entry keeps the item that failed.
        Assert.Equal("P3", Assert.Single(result.Errors).Item.IvId);
        Assert.Throws<ArgumentOutOfRangeException>(() => client.Products().Stream().Take(0));
    }

    [Fact]
    public async Task Stream_counts_a_processor_past_its_timeout_as_an_error()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        await client.GetUnderlyingClient().Products.CreateAsync(Request("P1", "Slow"));
        await client.GetUnderlyingClient().Products.CreateAsync(Request("P2", "Fast"));

        // P1 waits 30 s but the 100 ms processing timeout cuts it off, which counts as an error
        // carrying an OperationCanceledException; P2 finishes and succeeds.
        var result = await client.Products().Stream()
            .Process(p => p.IvId == "P1" ? Task.Delay(TimeSpan.FromSeconds(30)) : Task.CompletedTask)
            .WithProcessingTimeout(TimeSpan.FromMilliseconds(100)).ProcessAllAsync();

        Assert.Equal((1, 1), (result.SuccessCount, result.ErrorCount));
        Assert.IsAssignableFrom<OperationCanceledException>(Assert.Single(result.Errors).Error);
    }

    [Fact]
    public async Task Bulk_creates_new_and_updates_known_products()
    {
        var server = await StandInServer.StartAsync();
        var api = await server.BaseClientAsync();
        await api.Products.CreateAsync(Request("P1", "Insulin pen"));

        // P1 already exists and is updated, P2 is new and is created, and the entry without iv_id
        // fails, giving counts of 1, 1 and 1.
        var reply = await api.PublicApi.PostProductsBulkAsync(new
        {
            products = new object[] { new { iv_id = "P1", name_en = "Insulin pen 3ml" }, new { iv_id = "P2", name_en = "Plaster" }, new { name_en = "No id" } }
        });

        var data = reply.GetProperty("data");
        Assert.Equal((1, 1, 1), (data.GetProperty("created").GetInt32(), data.GetProperty("updated").GetInt32(), data.GetProperty("failed").GetInt32()));
        Assert.Equal("Insulin pen 3ml", (await api.Products.GetByIvIdAsync("P1")).NameEn);
        // A product created through bulk comes out disabled, since the entry never sets
        // is_enabled.
        Assert.False((await api.Products.GetByIvIdAsync("P2")).IsEnabled);
    }

    [Fact]
    public async Task Export_returns_the_catalogue_as_csv()
    {
        var server = await StandInServer.StartAsync();
        var api = await server.BaseClientAsync();
        await api.Products.CreateAsync(Request("P1", "Insulin pen"));
        await api.Products.CreateAsync(Request("P2", "Plaster, large"));

        // The reply is JSON that carries the content type and the CSV text.
        var export = await api.PublicApi.GetProductsExportAsync();

        Assert.Equal("text/csv", export.GetProperty("content_type").GetString());
        // A header plus one line per product gives 3 lines; a name containing a comma is quoted.
        var lines = export.GetProperty("text").GetString()!.TrimEnd().Split('\n');
        Assert.Equal(3, lines.Length);
        Assert.StartsWith("P2,\"Plaster, large\"", lines[2]);
    }

    [Fact]
    public async Task Ai_description_is_drafted_then_saved()
    {
        var server = await StandInServer.StartAsync();
        var api = await server.BaseClientAsync();
        var p1 = await api.Products.CreateAsync(Request("P1", "Insulin pen", refrigerated: true));
        await api.Products.CreateAsync(Request("P2", "Plaster"));

        // The draft is requested by the product's Id, while the save is addressed by iv id.
        var draft = await api.PublicApi.PostAiDescriptionDraftAsync(p1.Id);
        await api.PublicApi.PutAiDescriptionDraftAsync("P1", new { desc_en = "Insulin pen, keep cold." });

        Assert.Equal("Insulin pen, kept refrigerated.", draft.GetProperty("data").GetProperty("desc_en").GetString());
        Assert.Equal("Insulin pen, keep cold.", (await api.Products.GetByIvIdAsync("P1")).DescEn);
        // P2 exists but never had a draft requested, and saving one for it is not-found.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PublicApi.PutAiDescriptionDraftAsync("P2"));
    }

    [Fact]
    public async Task Photos_fill_the_hero_then_the_secondary_images()
    {
        var server = await StandInServer.StartAsync();
        var api = await server.BaseClientAsync();
        await api.Products.CreateAsync(Request("P1", "Insulin pen"));

        // The first photo fills the hero image and later ones go to the secondary list; a post
        // with no url fails validation.
        await api.PublicApi.PostProductsPhotoAsync("P1", new { url = "https://img.test/front.jpg" });
        await api.PublicApi.PostProductsPhotoAsync("P1", new { url = "https://img.test/back.jpg" });

        var product = await api.Products.GetByIvIdAsync("P1");
        Assert.Equal("https://img.test/front.jpg", product.HeroImageUrl);
        Assert.Equal(["https://img.test/back.jpg"], product.SecondaryImagesUrls!);
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PublicApi.PostProductsPhotoAsync("P1", new { }));
    }
}
