// Stand-in API server: Payments endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Payments
{
    public static void Map(WebApplication app, Store store)
    {
    }
}
