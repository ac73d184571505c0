// Stand-in API server: Integrations endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Integrations
{
    public static void Map(WebApplication app, Store store)
    {
    }
}
