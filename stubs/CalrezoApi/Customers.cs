// Stand-in API server: Customers endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Customers
{
    public static void Map(WebApplication app, Store store)
    {
    }
}
