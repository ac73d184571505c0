// Stand-in API server: Orders endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Orders
{
    public static void Map(WebApplication app, Store store)
    {
    }
}
