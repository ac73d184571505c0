// Stand-in API server: Products endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Products
{
    public static void Map(WebApplication app, Store store)
    {
    }
}
