// Stand-in API server: Catalog endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Catalog
{
    public static void Map(WebApplication app, Store store)
    {
    }
}
