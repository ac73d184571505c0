/*
 * Checks the category tree through the typed Categories client and the raw PublicApi routes, each
 * test starting from the four-category tree built by WithTreeAsync. Parent links drive the derived
 * fields asserted here: path, depth, child counts and the nested tree view, along with the rules
 * for deleting, moving and bulk loading. Failures map to distinct exceptions: unknown codes to not
 * found, duplicate codes or non-empty deletes to conflict, and bad parents or bodies to
 * validation.
 */
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Tests;

public class CategoryTests
{
    /// <summary>A signed-in client holding MED > PAIN > HEAD and a second top-level category, CARE.</summary>
    private static async Task<BaseCalrezoClient> WithTreeAsync()
    {
        // Parents are created before their children, since a child naming a parent that does not
        // exist yet is refused as a validation error.
        var api = await (await StandInServer.StartAsync()).BaseClientAsync();
        await api.Categories.CreateAsync(new CategoryRequest { Code = "MED", NameEn = "Medicine" });
        await api.Categories.CreateAsync(new CategoryRequest { Code = "PAIN", NameEn = "Pain relief", Parent = "MED" });
        await api.Categories.CreateAsync(new CategoryRequest { Code = "HEAD", NameEn = "Headache", Parent = "PAIN" });
        await api.Categories.CreateAsync(new CategoryRequest { Code = "CARE", NameEn = "Personal care" });
        return api;
    }

    [Fact]
    public async Task Categories_are_listed_a_page_at_a_time_and_filtered_by_parent_and_depth()
    {
        var api = await WithTreeAsync();

        // Listing follows creation order, so limit 3 returns the first three of four and HasNext
        // is true.
        var first = await api.Categories.ListAsync(page: 1, limit: 3);
        var under = await api.PublicApi.GetV1CategoriesAsync(parent: "MED");
        // Depth 0 selects top-level categories only, which are MED and CARE.
        var top = await api.PublicApi.GetV1CategoriesAsync(depth: 0);

        Assert.Equal(["MED", "PAIN", "HEAD"], first.Data.Select(c => c.Code));
        Assert.Equal(4, first.TotalCount);
        Assert.True(first.HasNext);
        Assert.Equal("PAIN", under.GetProperty("data")[0].GetProperty("code").GetString());
        Assert.Equal(2, top.GetProperty("total_count").GetInt32());
    }

    [Fact]
    public async Task A_category_is_read_with_its_place_in_the_tree()
    {
        var api = await WithTreeAsync();

        var head = await api.Categories.GetByCodeAsync("HEAD");
        var med = await api.PublicApi.GetV1Categories2Async("MED");

        Assert.Equal("PAIN", head!.Parent);
        // Path lists the ancestors from the top down without the category itself, and Depth equals
        // its length, 2.
        Assert.Equal(["MED", "PAIN"], head.Path!);
        Assert.Equal(2, head.Depth);
        // child_count counts direct children only, so HEAD under PAIN does not add to MED's count
        // of 1.
        Assert.Equal(1, med.GetProperty("child_count").GetInt32());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.Categories.GetByCodeAsync("NONE"));
    }

    [Fact]
    public async Task A_created_category_carries_the_stored_id_and_bad_parents_or_codes_are_refused()
    {
        var api = await WithTreeAsync();

        var created = await api.Categories.CreateAsync(new CategoryRequest { Code = "COLD", NameEn = "Cold", Parent = "MED" });

        Assert.Equal((await api.Categories.GetByCodeAsync("COLD"))!.Id, created.Id);
        // Children are kept in insertion order, so the new COLD follows PAIN.
        Assert.Equal(["PAIN", "COLD"], (await api.Categories.GetByCodeAsync("MED"))!.Children!);
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.Categories.CreateAsync(new CategoryRequest { Code = "FLU", Parent = "NONE" }));
        await Assert.ThrowsAsync<CalrezoConflictException>(() => api.Categories.CreateAsync(new CategoryRequest { Code = "MED" }));
    }

    [Fact]
    public async Task Updating_a_category_returns_what_is_stored()
    {
        var api = await WithTreeAsync();

        // The request leaves NameEn unset, yet the returned NameEn is still Headache, so unset
        // fields keep their stored values.
        var updated = await api.Categories.UpdateAsync("HEAD", new CategoryRequest { Code = "HEAD", NameAr = "صداع", Image = "head.png" });
        await api.PublicApi.PutV1CategoriesAsync("CARE", new { name_en = "Care" });

        Assert.Equal("صداع", updated.NameAr);
        Assert.Equal("Headache", updated.NameEn);
        Assert.Equal("head.png", updated.Image);
        Assert.Equal("Care", (await api.Categories.GetByCodeAsync("CARE"))!.NameEn);
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.Categories.UpdateAsync("NONE", new CategoryRequest { Code = "NONE" }));
    }

    [Fact]
    public async Task A_category_with_subcategories_is_deleted_only_with_cascade()
    {
        var api = await WithTreeAsync();

        await api.Categories.DeleteAsync("CARE");
        // MED still has PAIN and HEAD beneath it, so a plain delete conflicts. Cascade removes the
        // whole subtree, and with CARE already deleted this leaves the list empty.
        await Assert.ThrowsAsync<CalrezoConflictException>(() => api.Categories.DeleteAsync("MED"));
        await api.PublicApi.DeleteCategoriesCodeAsync("MED", cascade: true);

        Assert.Empty((await api.Categories.ListAsync()).Data);
    }

    [Fact]
    public async Task Bulk_categories_are_created_or_updated_and_bad_items_reported()
    {
        var api = await WithTreeAsync();

        var result = await api.PublicApi.PostCategoriesBulkAsync(new
        {
            categories = new object[] { new { code = "COLD", parent = "MED" }, new { code = "CARE", name_en = "Care" }, new { code = "X", parent = "NONE" } }
        });

        Assert.Equal(1, result.GetProperty("created").GetInt32());
        Assert.Equal(1, result.GetProperty("updated").GetInt32());
        // Unlike brand bulk errors, which give an index, category bulk errors name the item by its
        // code.
        Assert.Equal("X", result.GetProperty("errors")[0].GetProperty("code").GetString());
        // COLD was placed under MED, which is top level, so its depth is 1.
        Assert.Equal(1, (await api.Categories.GetByCodeAsync("COLD"))!.Depth);
        Assert.Equal("Care", (await api.Categories.GetByCodeAsync("CARE"))!.NameEn);
    }

    [Fact]
    public async Task A_category_moves_with_its_subtree_but_not_under_itself()
    {
        var api = await WithTreeAsync();

        await api.PublicApi.PatchCodeMoveAsync("PAIN", new { parent = "CARE" });
        // An empty parent moves CARE to the top level, and PAIN and HEAD move with it.
        await api.PublicApi.PatchCodeMoveAsync("CARE", new { parent = "" });

        // HEAD's path is recomputed from its new ancestors even though HEAD itself was never
        // moved.
        Assert.Equal(["CARE", "PAIN"], (await api.Categories.GetByCodeAsync("HEAD"))!.Path!);
        Assert.Equal(0, (await api.Categories.GetByCodeAsync("MED"))!.ChildCount);
        // After the first move HEAD is a descendant of CARE, so placing CARE under HEAD would form
        // a cycle and is refused.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PublicApi.PatchCodeMoveAsync("CARE", new { parent = "HEAD" }));
    }

    [Fact]
    public async Task A_categorys_products_are_replaced()
    {
        var api = await WithTreeAsync();

        await api.PublicApi.PatchCodeProducts2Async("HEAD", new { product_ids = new[] { "P1", "P2" } });
        await api.PublicApi.PatchCodeProducts2Async("PAIN", new { product_ids = new[] { "P3" } });
        var head = await api.Categories.GetByCodeAsync("HEAD");

        Assert.Equal(["P1", "P2"], head!.ProductIds!);
        Assert.Equal(2, head.ProductCount);
        // HEAD and PAIN each hold products, so the hasProducts filter counts 2 of the 4
        // categories.
        Assert.Equal(2, (await api.PublicApi.GetV1CategoriesAsync(hasProducts: true)).GetProperty("total_count").GetInt32());
        // product_ids must be an array, so a single string is refused.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => api.PublicApi.PatchCodeProducts2Async("HEAD", new { product_ids = "P1" }));
    }

    [Fact]
    public async Task The_category_tree_nests_subcategories_to_the_depth_asked()
    {
        var api = await WithTreeAsync();

        var whole = await api.PublicApi.GetCategoriesTreeAsync();
        // maxDepth 1 counts the root as the first level, so PAIN is returned with an empty
        // children array.
        var branch = await api.PublicApi.GetCategoriesTreeAsync(root: "PAIN", maxDepth: 1);

        var med = whole.GetProperty("tree")[0];
        Assert.Equal(2, whole.GetProperty("tree").GetArrayLength());
        Assert.Equal("HEAD", med.GetProperty("children")[0].GetProperty("children")[0].GetProperty("code").GetString());
        Assert.Equal("PAIN", branch.GetProperty("tree")[0].GetProperty("code").GetString());
        Assert.Equal(0, branch.GetProperty("tree")[0].GetProperty("children").GetArrayLength());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => api.PublicApi.GetCategoriesTreeAsync(root: "NONE"));
    }
}
