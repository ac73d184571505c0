// Stand-in for the shop back end's REST API server, for running and testing the ObleNia library
// here; it is not the product. It keeps everything in memory, serves the /api/v1/... endpoints the
// library calls and binds to 127.0.0.1 only.
// Start: dotnet run --project stubs/CalrezoApi -- --urls http://127.0.0.1:5080
using CalrezoApi;

var app = StandIn.Build(args);
await app.RunAsync();
