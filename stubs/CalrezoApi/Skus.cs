// Stand-in API server: Skus endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Skus
{
    public static void Map(WebApplication app, Store store)
    {
    }
}
