// Stand-in API server: Webhooks endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Webhooks
{
    public static void Map(WebApplication app, Store store)
    {
    }
}
