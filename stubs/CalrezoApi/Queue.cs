// Stand-in API server: queue jobs and the X-Async header.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Queue
{
    /// <summary>Takes POSTs sent with X-Async: true as jobs.</summary>
    public static void UseAsyncJobs(WebApplication app, Store store)
    {
    }

    public static void Map(WebApplication app, Store store)
    {
    }
}
