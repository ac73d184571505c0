// Stand-in API server: Branches endpoints.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class Branches
{
    public static void Map(WebApplication app, Store store)
    {
    }
}
