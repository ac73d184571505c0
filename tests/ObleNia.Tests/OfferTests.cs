/*
 * Covers the offers resource from end to end: create, read, update, status change, delete,
 * filtered listing, bulk upsert, clone, and a remote offer id that may belong to only one offer.
 * Each test starts a fresh server through ClientAsync and builds requests with the Offer helper,
 * adjusting single fields with record with-expressions. Most tests create two offers, act on one,
 * and then read both back through GetByIdAsync or ListAsync to show that the other is untouched.
 */
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Tests;

public class OfferTests
{
    /// <summary>
    /// Every offer gets a 10 percent discount and a target id of IV- plus its name, so later reads
    /// can tell offers apart by TargetIvId; RemoteOfferId stays null unless given.
    /// </summary>
    private static OfferRequest Offer(string name, string type = "percentage", string? remoteId = null) => new()
    {
        Name = name,
        OfferType = type,
        DiscountType = "percent",
        DiscountValue = 10,
        TargetIvId = "IV-" + name,
        RemoteOfferId = remoteId
    };

    private static async Task<BaseCalrezoClient> ClientAsync() => await (await StandInServer.StartAsync()).BaseClientAsync();

    [Fact]
    public async Task Create_stores_each_offer_and_refuses_one_without_a_name()
    {
        using var client = await ClientAsync();

        var first = await client.Offers.CreateAsync(Offer("Summer") with { Priority = 3, MaxRedemptions = 50 });
        var second = await client.Offers.CreateAsync(Offer("Winter", "bxgy") with { BuyQty = 2, GetQty = 1 });

        Assert.True(first.Success);
        Assert.NotEqual(first.Data!.Id, second.Data!.Id);
        var stored = await client.Offers.GetByIdAsync(first.Data.Id);
        // An offer created without a status is stored as draft.
        Assert.Equal(("Summer", 3, 50, "draft"), (stored.Name, stored.Priority, stored.MaxRedemptions, stored.Status));
        Assert.Equal(2, (await client.Offers.GetByIdAsync(second.Data.Id)).BuyQty);
        // A whitespace-only name is rejected by validation, not as an argument error.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => client.Offers.CreateAsync(Offer(" ")));
    }

    [Fact]
    public async Task Get_reads_each_offer_and_reports_an_unknown_or_blank_id()
    {
        using var client = await ClientAsync();
        var a = (await client.Offers.CreateAsync(Offer("A"))).Data!;
        var b = (await client.Offers.CreateAsync(Offer("B"))).Data!;

        Assert.Equal("IV-A", (await client.Offers.GetByIdAsync(a.Id)).TargetIvId);
        Assert.Equal("IV-B", (await client.Offers.GetByIdAsync(b.Id)).TargetIvId);
        // The raw PublicApi call returns the same offer as JSON, read here by property name.
        var raw = await client.PublicApi.GetV1Offers2Async(b.Id);
        Assert.Equal("B", raw.GetProperty("name").GetString());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Offers.GetByIdAsync("nooffer0000000"));
        // An unknown id is not found, while a blank id raises ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => client.Offers.GetByIdAsync(" "));
    }

    [Fact]
    public async Task Update_replaces_one_offer_and_leaves_the_other()
    {
        using var client = await ClientAsync();
        var a = (await client.Offers.CreateAsync(Offer("A"))).Data!;
        var b = (await client.Offers.CreateAsync(Offer("B"))).Data!;

        var updated = await client.Offers.UpdateAsync(a.Id, Offer("A2") with { DiscountValue = 25, Currency = "SAR" });

        // The update keeps the id and replaces the fields, so the name and discount come from the
        // new request.
        Assert.Equal((a.Id, "A2", 25d), (updated.Data!.Id, updated.Data.Name, updated.Data.DiscountValue));
        Assert.Equal("SAR", (await client.Offers.GetByIdAsync(a.Id)).Currency);
        // B still has the helper's discount of 10.
        Assert.Equal(10, (await client.Offers.GetByIdAsync(b.Id)).DiscountValue);
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Offers.UpdateAsync("nooffer0000000", Offer("X")));
    }

    [Fact]
    public async Task Status_changes_the_status_and_the_active_flag()
    {
        using var client = await ClientAsync();
        var a = (await client.Offers.CreateAsync(Offer("A") with { Status = "active" })).Data!;
        var b = (await client.Offers.CreateAsync(Offer("B"))).Data!;
        // Creating an offer with status active also sets IsActive.
        Assert.True(a.IsActive);

        var paused = await client.Offers.UpdateStatusAsync(a.Id, new OfferStatusUpdate { IsActive = false });
        await client.Offers.UpdateStatusAsync(b.Id, new OfferStatusUpdate { Status = "active", IsActive = true });

        // Sending only IsActive false leaves Status at active, so the status and the active flag
        // change independently.
        Assert.Equal(("active", false), (paused.Data!.Status, paused.Data.IsActive));
        var stored = await client.Offers.GetByIdAsync(b.Id);
        Assert.Equal(("active", true), (stored.Status, stored.IsActive));
        await Assert.ThrowsAsync<ArgumentException>(() => client.Offers.UpdateStatusAsync("", new OfferStatusUpdate { IsActive = true }));
    }

    [Fact]
    public async Task Delete_removes_only_that_offer()
    {
        using var client = await ClientAsync();
        var a = (await client.Offers.CreateAsync(Offer("A"))).Data!;
        var b = (await client.Offers.CreateAsync(Offer("B"))).Data!;

        await client.Offers.DeleteAsync(a.Id);

        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Offers.GetByIdAsync(a.Id));
        Assert.Equal(b.Id, (await client.Offers.ListAsync()).Data.Single().Id);
        // Deleting the same offer again is reported as not found.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Offers.DeleteAsync(a.Id));
    }

    [Fact]
    public async Task List_filters_sorts_and_pages()
    {
        using var client = await ClientAsync();
        await client.Offers.CreateAsync(Offer("Spring sale") with { Status = "active", Priority = 1, StartAt = "2025-03-01", EndAt = "2025-03-31" });
        await client.Offers.CreateAsync(Offer("Summer sale") with { Status = "active", Priority = 5, StartAt = "2025-06-01", EndAt = "2025-06-30" });
        await client.Offers.CreateAsync(Offer("Bundle", "bxgy"));

        var all = await client.Offers.ListAsync();
        // Two offers are active; -priority sorts descending, so Summer (priority 5) comes before
        // Spring (1). Limit 1 keeps only Summer, while TotalCount still counts both matches.
        var active = await client.Offers.ListAsync(new OfferListQuery { IsActive = true, Sort = "-priority", Limit = 1 });
        // Only Summer's window of June 1 to 30 covers June 1 to 15, and the search "SALE" still
        // matches names written in lower case.
        var june = await client.Offers.ListAsync(new OfferListQuery { From = "2025-06-01", To = "2025-06-15", Search = "SALE" });
        // These filters combine, and Bundle, created without a status, counts as draft.
        var bundle = await client.Offers.ListAsync(new OfferListQuery { OfferType = "bxgy", TargetIvId = "IV-Bundle", Status = "draft" });

        Assert.Equal(3, all.TotalCount);
        Assert.Equal((2, "Summer sale"), (active.TotalCount, active.Data.Single().Name));
        Assert.Equal("Summer sale", june.Data.Single().Name);
        Assert.Equal("Bundle", bundle.Data.Single().Name);
        // No offer is synced, so this filter matches none.
        Assert.Empty((await client.Offers.ListAsync(new OfferListQuery { Synced = true })).Data);
    }

    [Fact]
    public async Task Bulk_upsert_creates_updates_and_reports_the_bad_entry()
    {
        using var client = await ClientAsync();

        // Entries are matched by RemoteOfferId; the blank-named R2 fails on its own while R1 and
        // R3 are saved.
        var first = await client.Offers.BulkUpsertAsync(new OfferBulkRequest
        {
            Offers = [Offer("A", remoteId: "R1"), Offer("", remoteId: "R2"), Offer("C", remoteId: "R3")]
        });
        var second = await client.Offers.BulkUpsertAsync(new OfferBulkRequest { Offers = [Offer("A2", remoteId: "R1")] });

        Assert.Equal((2, 1), (first.Data.Processed, first.Data.Failed));
        // The error gives the failing entry's index in the request, here 1, with its message.
        Assert.Equal((1, "name is required"), (first.Data.Errors.Single().Index, first.Data.Errors.Single().Error));
        // Reusing R1 updates the offer made by the first call instead of adding one, so the total
        // stays at 2.
        Assert.Equal(first.Data.OfferIds[0], second.Data.OfferIds.Single());
        Assert.Equal("A2", (await client.Offers.GetByIdAsync(first.Data.OfferIds[0])).Name);
        Assert.Equal(2, (await client.Offers.ListAsync()).TotalCount);
    }

    [Fact]
    public async Task Clone_copies_an_offer_with_the_given_changes()
    {
        using var client = await ClientAsync();
        var source = (await client.Offers.CreateAsync(Offer("A", remoteId: "R1") with { Status = "active" })).Data!;

        // Without a body the clone gets " (copy)" added to its name, is reset to draft and
        // inactive, and keeps the target; a body overrides chosen fields by their snake_case
        // names.
        var plain = await client.PublicApi.PostOffersCloneAsync(source.Id);
        var renamed = await client.PublicApi.PostOffersCloneAsync(source.Id, new { name = "A for June", priority = 7 });

        var copy = await client.Offers.GetByIdAsync(plain.GetProperty("data").GetProperty("id").GetString()!);
        Assert.Equal(("A (copy)", "draft", false, "IV-A"), (copy.Name, copy.Status, copy.IsActive, copy.TargetIvId));
        var other = await client.Offers.GetByIdAsync(renamed.GetProperty("data").GetProperty("id").GetString()!);
        Assert.Equal(("A for June", 7), (other.Name, other.Priority));
        // The source plus two clones makes 3.
        Assert.Equal(3, (await client.Offers.ListAsync()).TotalCount);
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.PublicApi.PostOffersCloneAsync("nooffer0000000"));
    }

    [Fact]
    public async Task A_remote_offer_id_belongs_to_one_offer()
    {
        using var client = await ClientAsync();
        await client.Offers.CreateAsync(Offer("A", remoteId: "R1"));

        // A second offer with the same RemoteOfferId is a conflict, not an upsert.
        await Assert.ThrowsAsync<CalrezoConflictException>(() => client.Offers.CreateAsync(Offer("B", remoteId: "R1")));
    }
}
