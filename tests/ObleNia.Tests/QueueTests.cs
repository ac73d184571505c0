/*
 * Tests the queue service of BaseCalrezoClient: posting a request body to an API path as a job,
 * reading the job back by id, and reading the queue metrics. ClientAsync gives each test its own
 * server, so job ids, counts and stored offers start empty in every test. The enqueue reply
 * already reports a completed job, so the tests read final statuses and results straight away.
 */
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Tests;

public class QueueTests
{
    /// <summary>
    /// Starts a new server on every call and returns its base client, so no state carries over
    /// between tests.
    /// </summary>
    private static async Task<BaseCalrezoClient> ClientAsync() => await (await StandInServer.StartAsync()).BaseClientAsync();

    /// <summary>
    /// An offer with only a name and a type; the tests make a job fail by passing an empty or blank
    /// name, which gives "name is required".
    /// </summary>
    private static OfferRequest Offer(string name) => new() { Name = name, OfferType = "percentage" };

    [Fact]
    public async Task A_job_reports_its_status_and_the_result_of_its_request()
    {
        using var client = await ClientAsync();
        var created = await client.Queue.EnqueueAsync("/api/v1/offers", Offer("Queued"));
        // An invalid body is still accepted as a job; the failure shows only on the job record.
        var refused = await client.Queue.EnqueueAsync("/api/v1/offers", Offer(""));

        var job = await client.Queue.GetJobAsync(created.JobId);
        var polled = await client.Queue.PollJobAsync(refused.JobId);

        Assert.Equal(("completed", "/api/v1/offers"), (job.Status, job.Type));
        // Result holds the parsed reply of the inner request, so the created offer's id is read
        // from data.id as a JsonElement.
        var offerId = ((System.Text.Json.JsonElement)job.Result!["data"]).GetProperty("id").GetString()!;
        Assert.Equal("Queued", (await client.Offers.GetByIdAsync(offerId)).Name);
        Assert.Equal(("failed", "name is required"), (polled.Status, polled.Error));
        // An unknown job id raises the not-found exception.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Queue.GetJobAsync("nojob0000000000"));
    }

    [Fact]
    public async Task Metrics_count_the_jobs_by_outcome()
    {
        using var client = await ClientAsync();
        await client.Queue.EnqueueAsync("/api/v1/offers", Offer("A"));
        await client.Queue.EnqueueAsync("/api/v1/offers", Offer("B"));
        // A single space also counts as a missing name: 3 enqueued = 2 processed + 1 failed, and
        // with every job finished nothing is pending or in progress.
        await client.Queue.EnqueueAsync("/api/v1/offers", Offer(" "));

        var metrics = await client.Queue.GetMetricsAsync();

        Assert.Equal((3L, 2L, 1L, 0L, 0L), (metrics.Enqueued, metrics.Processed, metrics.Failed, metrics.Pending, metrics.InProgress));
        Assert.True(metrics.Capacity > 0);
    }

    [Fact]
    public async Task Enqueue_accepts_any_post_as_a_job_and_carries_it_out()
    {
        using var client = await ClientAsync();

        var offer = await client.Queue.EnqueueAsync("/api/v1/offers", Offer("A"));
        // Any POST path is taken as a job, here a batch execution whose job result carries a
        // results key instead of data.
        var batch = await client.Queue.EnqueueAsync("/api/v1/integrations/org-1/execute-batch", new BatchExecuteRequest { Slugs = ["zid"] });

        Assert.NotEqual(offer.JobId, batch.JobId);
        Assert.Equal(($"/api/v1/jobs/{offer.JobId}", "completed"), (offer.StatusUrl, offer.Status));
        Assert.Contains(offer.JobId, offer.Message);
        Assert.Equal("A", (await client.Offers.ListAsync()).Data.Single().Name);
        Assert.NotNull((await client.Queue.GetJobAsync(batch.JobId)).Result!["results"]);
        // A blank path throws ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => client.Queue.EnqueueAsync(" ", Offer("B")));
    }
}
