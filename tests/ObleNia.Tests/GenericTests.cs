/*
 * Tests the client's generics resource against StandInServer through two routes: the typed
 * api.Generics service, which returns models, and the raw PublicApi calls, which return JSON
 * elements. WithGenericsAsync starts a fresh server, signs in and seeds one generic per code in
 * the order given, so each test begins with known data. The tests cover paging, lookup by code,
 * creation and duplicate conflicts, updates, forced deletion, bulk upsert and search.
 */
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Tests;

public class GenericTests
{
    private static async Task<BaseCalrezoClient> WithGenericsAsync(params string[] codes)
    {
        var api = await (await StandInServer.StartAsync()).BaseClientAsync();
        foreach (var code in codes)
        {
            // NameEn is derived from the code, which lets later assertions expect names like "IBU
            // generic".
            await api.Generics.CreateAsync(new GenericRequest { GenericCode = code, NameEn = $"{code} generic" });
        }

        return api;
    }

    [Fact]
    public async Task Generics_are_listed_a_page_at_a_time()
    {
        var api = await WithGenericsAsync("PARA", "IBU", "ASP");

        // Page 1 with limit 2 returns the first two in insertion order, and page 2 returns the
        // remaining one.
        var first = await api.Generics.ListAsync(page: 1, limit: 2);
        var second = await api.Generics.ListAsync(page: 2, limit: 2);
        // The lowercase search "ibu" matches only IBU, so matching ignores case.
        var raw = await api.PublicApi.GetV1GenericsAsync(search: "ibu");

        Assert.Equal(["PARA", "IBU"], first.Items!.Select(g => g.GenericCode));
        Assert.Equal(["ASP"], second.Items!.Select(g => g.GenericCode));
        Assert.Equal(1, raw.GetProperty("total_count").GetInt32());
    }

    [Fact]
    public async Task A_generic_is_read_by_code_on_both_routes()
    {
        var api = await WithGenericsAsync("PARA", "IBU");

        var generic = await api.Generics.GetByCodeAsync("IBU");
        var raw = await api.PublicApi.GetGenericsCodeAsync("PARA");

        Assert.Equal("IBU generic", generic!.NameEn);
        Assert.Equal("PARA generic", raw.GetProperty("name_en").GetString());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.Generics.GetByCodeAsync("NONE"));
        // An unknown code is a not-found error, while an empty code fails with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => api.Generics.GetByCodeAsync(""));
    }

    [Fact]
    public async Task A_created_generic_carries_the_stored_id_and_a_duplicate_code_conflicts()
    {
        var api = await WithGenericsAsync("PARA");

        var created = await api.Generics.CreateAsync(new GenericRequest { GenericCode = "IBU", NameAr = "ايبوبروفين" });
        var stored = await api.Generics.GetByCodeAsync("IBU");

        // The created model carries the same Id that a later read returns, and the non-Latin
        // NameAr round-trips unchanged.
        Assert.Equal(stored!.Id, created.Id);
        Assert.Equal("ايبوبروفين", stored.NameAr);
        // Reusing an existing code conflicts, and the raw route without generic_code is rejected
        // as invalid.
        await Assert.ThrowsAsync<CalrezoConflictException>(() => api.Generics.CreateAsync(new GenericRequest { GenericCode = "PARA" }));
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PublicApi.PostV1GenericsAsync(new { name_en = "no code" }));
    }

    [Fact]
    public async Task Updating_a_generic_returns_what_is_stored()
    {
        var api = await WithGenericsAsync("PARA", "IBU");

        var updated = await api.Generics.UpdateAsync("PARA", new GenericRequest { GenericCode = "PARA", NameEn = "Paracetamol" });
        await api.PublicApi.PutV1GenericsAsync("IBU", new { name_ar = "ايبوبروفين" });

        Assert.Equal("Paracetamol", updated.NameEn);
        Assert.Equal("ايبوبروفين", (await api.Generics.GetByCodeAsync("IBU"))!.NameAr);
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.Generics.UpdateAsync("NONE", new GenericRequest { GenericCode = "NONE" }));
    }

    [Fact]
    public async Task A_generic_with_products_is_deleted_only_with_force()
    {
        var api = await WithGenericsAsync("PARA");
        // Creating through the raw route with a products list links a product to IBU, which makes
        // its plain delete conflict while PARA deletes freely.
        await api.PublicApi.PostV1GenericsAsync(new { generic_code = "IBU", products = new[] { "P1" } });

        await api.Generics.DeleteAsync("PARA");
        await Assert.ThrowsAsync<CalrezoConflictException>(() => api.Generics.DeleteAsync("IBU"));
        // force: true removes IBU despite the linked product, leaving the list empty.
        await api.PublicApi.DeleteGenericsCodeAsync("IBU", force: true);

        Assert.Empty((await api.Generics.ListAsync()).Items!);
    }

    [Fact]
    public async Task Bulk_generics_are_created_or_updated_and_bad_items_reported()
    {
        var api = await WithGenericsAsync("PARA");

        // The third item's code is whitespace only, so it fails while the others go through. PARA
        // is updated in place, so the total stays at two.
        var result = await api.PublicApi.PostGenericsBulkAsync(new
        {
            generics = new object[] { new { generic_code = "IBU" }, new { generic_code = "PARA", name_en = "Paracetamol" }, new { generic_code = " " } }
        });

        Assert.Equal(1, result.GetProperty("created").GetInt32());
        Assert.Equal(1, result.GetProperty("updated").GetInt32());
        Assert.Equal(1, result.GetProperty("failed").GetInt32());
        Assert.Equal("Paracetamol", (await api.Generics.GetByCodeAsync("PARA"))!.NameEn);
        Assert.Equal(2, (await api.Generics.ListAsync()).Items!.Count);
    }

    [Fact]
    public async Task Generics_are_searched_by_code_or_name()
    {
        var api = await WithGenericsAsync("PARA", "IBU", "PARA-C");

        // "para" matches both PARA and PARA-C, so total_count is 2. limit 1 returns only the first
        // in insertion order, and has_next is true.
        var found = await api.PublicApi.PostGenericsSearchAsync(new { query = "para", limit = 1 });

        Assert.Equal(2, found.GetProperty("total_count").GetInt32());
        Assert.Equal("PARA", found.GetProperty("items")[0].GetProperty("generic_code").GetString());
        Assert.True(found.GetProperty("has_next").GetBoolean());
        // A search with no body is rejected as a validation error.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PublicApi.PostGenericsSearchAsync());
    }
}
