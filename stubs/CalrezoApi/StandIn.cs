// Stand-in API server: builds the app, its middleware and every area's endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class StandIn
{
    /// <summary>Builds and starts a stand-in on the given address and returns its base address.</summary>
    public static async Task<string> StartAsync(string url = "http://127.0.0.1:0")
    {
        var app = Build(["--urls", url]);
        await app.StartAsync();
        return app.Urls.First();
    }

    public static WebApplication Build(string[] args)
    {
        // No file watchers: a test run starts many stand-ins, and each watcher holds an inotify instance.
        var builder = WebApplication.CreateSlimBuilder([.. args, "--hostBuilder:reloadConfigOnChange=false"]);
        var urls = builder.Configuration["urls"] ?? "http://127.0.0.1:5080";
        if (urls.Split(';').Any(u => new Uri(u).Host != "127.0.0.1"))
        {
            throw new ArgumentException("The stand-in binds to 127.0.0.1 only", nameof(args));
        }

        builder.WebHost.UseUrls(urls);
        builder.Logging.ClearProviders();
        var app = builder.Build();
        var store = new Store();

        app.Use(async (ctx, next) =>
        {
            Interlocked.Increment(ref store.Requests);
            if (!Api.IsAuthorized(ctx, store))
            {
                ctx.Response.Headers.WWWAuthenticate = "Bearer";
                await Api.Error(401, "UNAUTHORIZED", "Missing or invalid credentials").ExecuteAsync(ctx);
            }
            else
            {
                await next();
            }

            if (ctx.Response.StatusCode >= 400)
            {
                Interlocked.Increment(ref store.Failures);
            }
        });
        Queue.UseAsyncJobs(app, store);

        AuthHealth.Map(app, store);
        Products.Map(app, store);
        Skus.Map(app, store);
        Catalog.Map(app, store);
        Branches.Map(app, store);
        Customers.Map(app, store);
        Orders.Map(app, store);
        Offers.Map(app, store);
        Integrations.Map(app, store);
        Queue.Map(app, store);
        Webhooks.Map(app, store);
        Payments.Map(app, store);
        return app;
    }
}
