// Stand-in API server: Offers endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Offers
{
    public static void Map(WebApplication app, Store store)
    {
    }
}
