/*
 * Drives the integrations resource of BaseCalrezoClient against a newly started StandInServer
 * whose data holds four integrations, salla, zid, noon and amazon, with amazon disabled. The tests
 * cover listing, reading config per slug, running one integration and running a batch, and check
 * both the typed results and which exception each bad input raises.
 */
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Tests;

public class IntegrationTests
{
    private const string Org = "org-1";

    /// <summary>
    /// Each call starts its own server and client, so tests never share one.
    /// </summary>
    private static async Task<BaseCalrezoClient> ClientAsync() => await (await StandInServer.StartAsync()).BaseClientAsync();

    [Fact]
    public async Task List_reads_the_integrations_and_their_total()
    {
        using var client = await ClientAsync();

        var list = await client.Integrations.ListAsync();

        Assert.Equal(["salla", "zid", "noon", "amazon"], list.Integrations!.Select(i => i.Slug));
        Assert.Equal((4, 1), (list.Pagination!.Total, list.Pagination.Page));
    }

    [Fact]
    public async Task Config_is_read_per_slug_and_an_unknown_or_blank_slug_is_refused()
    {
        using var client = await ClientAsync();

        var salla = await client.Integrations.GetConfigAsync(Org, "salla");
        var amazon = await client.Integrations.GetConfigAsync(Org, "amazon");

        // Config values are compared through ToString so the check does not depend on the value's
        // runtime type.
        Assert.Equal(("salla", "True"), (salla.Slug, salla.Config!["enabled"].ToString()));
        Assert.Equal("False", amazon.Config!["enabled"].ToString());
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Integrations.GetConfigAsync(Org, "shopify"));
        // A whitespace-only slug raises ArgumentException, unlike an unknown slug, which raises
        // CalrezoNotFoundException.
        await Assert.ThrowsAsync<ArgumentException>(() => client.Integrations.GetConfigAsync(Org, " "));
    }

    [Fact]
    public async Task Execute_runs_an_enabled_integration_and_reports_a_disabled_one()
    {
        using var client = await ClientAsync();

        var full = await client.Integrations.ExecuteAsync(Org, "salla", new IntegrationExecuteRequest { FullSync = true });
        var plain = await client.Integrations.ExecuteAsync(Org, "zid");
        // A disabled integration does not throw: the result carries Success false and the error
        // text.
        var disabled = await client.Integrations.ExecuteAsync(Org, "amazon");

        Assert.Equal(("salla", true), (full.Slug, full.Success));
        Assert.True(plain.Success);
        Assert.NotEmpty(plain.StartedAt);
        Assert.Equal((false, "integration 'amazon' is disabled"), (disabled.Success, disabled.Error));
        // The slug exists, but not for org-2, so lookups are scoped to the organization.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Integrations.ExecuteAsync("org-2", "salla"));
    }

    [Fact]
    public async Task Execute_batch_runs_every_slug_and_counts_the_outcomes()
    {
        using var client = await ClientAsync();

        var batch = await client.Integrations.ExecuteBatchAsync(Org,
            new BatchExecuteRequest { Slugs = ["salla", "noon", "amazon", "shopify"], MaxConcurrent = 2 });

        // salla and noon succeed while amazon (disabled) and shopify (unknown) fail, giving 4
        // requests, 2 successes and 2 failures; results keep the request order even with
        // MaxConcurrent 2.
        Assert.Equal((4, 2, 2), (batch.TotalRequests, batch.Successful, batch.Failed));
        Assert.Equal(["salla", "noon", "amazon", "shopify"], batch.Results!.Select(r => r.Slug));
        Assert.Equal("integration 'shopify' not found", batch.Results![3].Error);
        // An empty organization id is refused as an argument, while an empty slug list reaches
        // validation and raises CalrezoValidationException.
        await Assert.ThrowsAsync<ArgumentException>(() => client.Integrations.ExecuteBatchAsync("", new BatchExecuteRequest { Slugs = ["salla"] }));
        await Assert.ThrowsAsync<CalrezoValidationException>(() => client.Integrations.ExecuteBatchAsync(Org, new BatchExecuteRequest { Slugs = [] }));
    }
}
