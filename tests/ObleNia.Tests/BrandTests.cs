/*
 * Exercises the brand endpoints end to end on a fresh server per test, through both the typed
 * Brands client and the raw PublicApi routes that return JSON elements. Each test seeds brands
 * with WithBrandsAsync, whose creation order is the order listings come back in. It then checks
 * paging, lookup by code, create, update, delete, bulk upsert and product replacement, including
 * which exception type each failure maps to.
 */
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Tests;

public class BrandTests
{
    /// <summary>
    /// Signs a client in on the given server and creates one brand per code, in argument order.
    /// Each brand is named "&lt;code&gt; brand", so later asserts can check NameEn without keeping
    /// the request.
    /// </summary>
    private static async Task<BaseCalrezoClient> WithBrandsAsync(StandInServer server, params string[] codes)
    {
        var api = await server.BaseClientAsync();
        foreach (var code in codes)
        {
            await api.Brands.CreateAsync(new BrandRequest { BrandCode = code, NameEn = $"{code} brand" });
        }

        return api;
    }

    [Fact]
    public async Task Brands_are_listed_a_page_at_a_time_and_filtered()
    {
        var api = await WithBrandsAsync(await StandInServer.StartAsync(), "NOVA", "ACME", "NOVAX");

        // With three brands and limit 2, page 1 holds the first two created, TotalCount is 3 and
        // HasNext is true. Page 3 would start at the fifth item, so it is empty and HasNext is
        // false.
        var first = await api.Brands.ListAsync(page: 1, limit: 2);
        var past = await api.Brands.ListAsync(page: 3, limit: 2);
        // The lowercase search matches both NOVA and NOVAX, so matching ignores case and
        // total_count is 2.
        var found = await api.PublicApi.GetV1BrandsAsync(search: "nova");

        Assert.Equal(["NOVA", "ACME"], first.Data.Select(b => b.BrandCode));
        Assert.Equal(3, first.TotalCount);
        Assert.True(first.HasNext);
        Assert.Empty(past.Data);
        Assert.False(past.HasNext);
        Assert.Equal(2, found.GetProperty("total_count").GetInt32());
    }

    [Fact]
    public async Task A_brand_is_read_by_code_on_both_routes()
    {
        var api = await WithBrandsAsync(await StandInServer.StartAsync(), "NOVA", "ACME");

        var brand = await api.Brands.GetByCodeAsync("ACME");
        var raw = await api.PublicApi.GetV1Brands2Async("NOVA");

        Assert.Equal("ACME brand", brand!.NameEn);
        Assert.NotEqual(default, brand.Created);
        Assert.Equal("NOVA brand", raw.GetProperty("name_en").GetString());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.Brands.GetByCodeAsync("NONE"));
        // A whitespace-only code is refused with ArgumentException, not with a not-found reply.
        await Assert.ThrowsAsync<ArgumentException>(() => api.Brands.GetByCodeAsync(" "));
    }

    [Fact]
    public async Task A_created_brand_carries_the_stored_id_and_a_duplicate_code_conflicts()
    {
        var api = await WithBrandsAsync(await StandInServer.StartAsync(), "ACME");

        var created = await api.Brands.CreateAsync(new BrandRequest { BrandCode = "NOVA", NameAr = "نوفا", Products = ["P1"] });
        var stored = await api.Brands.GetByCodeAsync("NOVA");

        // The returned id equals the stored one and differs from the brand code, so ids are
        // assigned separately from codes.
        Assert.Equal(stored!.Id, created.Id);
        Assert.NotEqual("NOVA", created.Id);
        Assert.Equal("نوفا", stored.NameAr);
        Assert.Equal(1, stored.ProductCount);
        await Assert.ThrowsAsync<CalrezoConflictException>(() => api.Brands.CreateAsync(new BrandRequest { BrandCode = "ACME" }));
    }

    [Fact]
    public async Task Updating_a_brand_returns_what_is_stored()
    {
        var api = await WithBrandsAsync(await StandInServer.StartAsync(), "NOVA", "ACME");

        var updated = await api.Brands.UpdateAsync("ACME", new BrandRequest { BrandCode = "ACME", NameEn = "Acme Labs", Image = "acme.png" });
        // The raw PUT sends only name_en, and the later read shows that field stored.
        await api.PublicApi.PutV1BrandsAsync("NOVA", new { name_en = "Nova Pharma" });

        Assert.Equal("Acme Labs", updated.NameEn);
        Assert.Equal("acme.png", (await api.Brands.GetByCodeAsync("ACME"))!.Image);
        Assert.Equal("Nova Pharma", (await api.Brands.GetByCodeAsync("NOVA"))!.NameEn);
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.Brands.UpdateAsync("NONE", new BrandRequest { BrandCode = "NONE" }));
    }

    [Fact]
    public async Task A_brand_with_products_is_deleted_only_with_force()
    {
        var api = await WithBrandsAsync(await StandInServer.StartAsync(), "NOVA", "ACME");
        // Giving ACME a product is what makes the plain delete of ACME below conflict.
        await api.PublicApi.PatchCodeProductsAsync("ACME", new { products = new[] { "P1" } });

        await api.Brands.DeleteAsync("NOVA");
        await Assert.ThrowsAsync<CalrezoConflictException>(() => api.Brands.DeleteAsync("ACME"));
        await api.PublicApi.DeleteBrandsCodeAsync("ACME", force: true);

        Assert.Empty((await api.Brands.ListAsync()).Data);
        // Deleting a brand that is already gone reports not found rather than succeeding again.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.Brands.DeleteAsync("NOVA"));
    }

    [Fact]
    public async Task Bulk_brands_are_created_or_updated_and_bad_items_reported()
    {
        var api = await WithBrandsAsync(await StandInServer.StartAsync(), "ACME");

        // Items are handled one by one: the unknown code is created and the existing code is
        // updated. The item with no brand_code is reported at its zero-based index 2 without
        // stopping the others, and TotalCount 2 shows it stored nothing.
        var result = await api.PublicApi.PostBrandsBulkAsync(new
        {
            brands = new object[] { new { brand_code = "NOVA" }, new { brand_code = "ACME", name_en = "Acme 2" }, new { name_en = "no code" } }
        });

        Assert.Equal(1, result.GetProperty("created").GetInt32());
        Assert.Equal(1, result.GetProperty("updated").GetInt32());
        Assert.Equal(2, result.GetProperty("errors")[0].GetProperty("index").GetInt32());
        Assert.Equal("Acme 2", (await api.Brands.GetByCodeAsync("ACME"))!.NameEn);
        Assert.Equal(2, (await api.Brands.ListAsync()).TotalCount);
    }

    [Fact]
    public async Task A_brands_products_are_replaced()
    {
        var api = await WithBrandsAsync(await StandInServer.StartAsync(), "NOVA");

        await api.PublicApi.PatchCodeProductsAsync("NOVA", new { products = new[] { "P1", "P2" } });
        // The second patch replaces the list rather than adding to it, so P1 is dropped and the
        // count is 2, not 3.
        await api.PublicApi.PatchCodeProductsAsync("NOVA", new { products = new[] { "P2", "P3" } });
        var brand = await api.Brands.GetByCodeAsync("NOVA");
        var withProducts = await api.PublicApi.GetV1BrandsAsync(hasProducts: true);

        Assert.Equal(["P2", "P3"], brand!.Products!);
        Assert.Equal(2, brand.ProductCount);
        Assert.Equal(1, withProducts.GetProperty("total_count").GetInt32());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PublicApi.PatchCodeProductsAsync("NONE", new { products = new[] { "P1" } }));
    }
}
