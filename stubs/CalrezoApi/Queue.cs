// Stand-in API server: queue jobs and the X-Async header.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Queue
{
    private const int Capacity = 10;

    /// <summary>
    /// Takes POSTs sent with X-Async: true as jobs: the request runs through the rest of the
    /// pipeline with its response captured, the job keeps that response as its result, and the
    /// caller gets 202 with the job's id.
    /// </summary>
    public static void UseAsyncJobs(WebApplication app, Store store)
    {
        app.Use(async (ctx, next) =>
        {
            if (!HttpMethods.IsPost(ctx.Request.Method)
                || !string.Equals(ctx.Request.Headers["X-Async"], "true", StringComparison.OrdinalIgnoreCase))
            {
                await next();
                return;
            }

            var job = new JsonObject
            {
                ["job_id"] = Api.NewId(),
                ["status"] = "pending",
                ["type"] = ctx.Request.Path.Value,
                ["created"] = Api.Now()
            };
            lock (store.Gate)
            {
                store.Table("jobs").Add(job);
            }

            var original = ctx.Response.Body;
            using var captured = new MemoryStream();
            ctx.Response.Body = captured;
            lock (store.Gate)
            {
                job["status"] = "in_progress";
                job["started_at"] = Api.Now();
            }

            try
            {
                await next();
            }
            finally
            {
                ctx.Response.Body = original;
            }

            var status = ctx.Response.StatusCode;
            var text = System.Text.Encoding.UTF8.GetString(captured.ToArray());
            JsonNode? result = null;
            try
            {
                result = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
            }
            catch (JsonException)
            {
            }

            lock (store.Gate)
            {
                job["completed_at"] = Api.Now();
                if (status < 400)
                {
                    job["status"] = "completed";
                    job["result"] = result as JsonObject;
                }
                else
                {
                    job["status"] = "failed";
                    job["error"] = result is JsonObject o && Api.Str(o, "error") is { } e ? e : $"status {status}";
                }
            }

            ctx.Response.Clear();
            var id = Api.Str(job, "job_id");
            await Results.Json(new JsonObject
            {
                ["job_id"] = id,
                ["status"] = Api.Str(job, "status"),
                ["message"] = $"POST {ctx.Request.Path} accepted as job {id}",
                ["status_url"] = $"/api/v1/jobs/{id}"
            }, statusCode: 202).ExecuteAsync(ctx);
        });
    }

    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/api/v1/jobs/{id}", (string id) =>
        {
            lock (store.Gate)
            {
                var job = store.Table("jobs").FirstOrDefault(j => Api.Str(j, "job_id") == id);
                return job == null ? Api.NotFound("job", id) : Api.Json(Api.Copy(job));
            }
        });

        app.MapGet("/api/v1/queue/metrics", () =>
        {
            lock (store.Gate)
            {
                var jobs = store.Table("jobs");
                int Count(string status) => jobs.Count(j => Api.Str(j, "status") == status);
                return Api.Json(new JsonObject
                {
                    ["pending"] = Count("pending"),
                    ["enqueued"] = jobs.Count,
                    ["processed"] = Count("completed"),
                    ["failed"] = Count("failed"),
                    ["in_progress"] = Count("in_progress"),
                    ["capacity"] = Capacity
                });
            }
        });
    }
}
