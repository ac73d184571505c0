// Stand-in API server: health, ping, telemetry and sign-in. Sign-in is a plain stand-in: any token
// of three dot-separated parts is accepted, and billing always reports unpaid.
using System.Text.Json.Nodes;

namespace CalrezoApi;

public static class AuthHealth
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/api/v1/health", () => Api.Json(new JsonObject { ["status"] = "healthy" }));
        app.MapGet("/api/v1/ping", () => Api.Json(new JsonObject { ["message"] = "pong", ["timestamp"] = Api.Now() }));
        app.MapGet("/api/v1/health/system", () => Api.Json(new JsonObject
        {
            ["status"] = "healthy",
            ["version"] = "stand-in",
            ["environment"] = "local",
            ["uptime_seconds"] = Math.Round((DateTime.UtcNow - store.Started).TotalSeconds, 3),
            ["system_health"] = new JsonObject
            {
                ["status"] = "healthy",
                ["started"] = true,
                ["initialized"] = true,
                ["total_apps"] = 0,
                ["active_apps"] = 0,
                ["timestamp"] = Api.Now()
            }
        }));
        app.MapGet("/api/v1/telemetry", () => Api.Json(new JsonObject
        {
            ["requests"] = Interlocked.Read(ref store.Requests),
            ["failures"] = Interlocked.Read(ref store.Failures),
            ["uptime_seconds"] = Math.Round((DateTime.UtcNow - store.Started).TotalSeconds, 3)
        }));
        foreach (var module in new[] { "brands", "categories", "generics", "products", "skus" })
        {
            app.MapGet($"/api/v1/{module}/health", () =>
            {
                lock (store.Gate)
                {
                    return Api.Json(new JsonObject
                    {
                        ["module"] = module,
                        ["status"] = "healthy",
                        ["count"] = store.Table(module).Count
                    });
                }
            });
        }

        app.MapGet("/api/v1/auth/credentials", (HttpContext ctx) =>
        {
            var token = Api.BearerToken(ctx);
            lock (store.Gate)
            {
                return Api.Json(new JsonObject
                {
                    ["user"] = new JsonObject { ["id"] = "user-1", ["email"] = "owner@shop.test", ["name"] = "Shop Owner", ["type"] = "owner" },
                    ["organization"] = new JsonObject
                    {
                        ["id"] = "org-1", ["name_en"] = "Stand-in Shop", ["name_ar"] = "متجر", ["slug"] = "stand-in-shop",
                        ["is_active"] = true, ["bundle"] = "basic", ["erp"] = "none"
                    },
                    ["billing"] = new JsonObject
                    {
                        ["organization_id"] = "org-1", ["status"] = "unpaid", ["service_operational"] = false,
                        ["in_trial"] = false, ["days_remaining"] = 0, ["billing_mode"] = "none"
                    },
                    ["wallet"] = new JsonObject { ["balance"] = 0, ["currency"] = "SAR" },
                    ["token"] = new JsonObject
                    {
                        ["valid"] = token != null && !store.RevokedTokens.Contains(token),
                        ["revoked"] = token != null && store.RevokedTokens.Contains(token), ["auth_type"] = "jwt",
                        ["token_generation"] = TokenGeneration(store), ["server_generation"] = TokenGeneration(store),
                        ["invalidate_on_password_change"] = true, ["password_invalidated"] = false
                    },
                    ["checked_at"] = Api.IsoNow(),
                    ["service_operational"] = false
                });
            }
        });
        app.MapGet("/api/v1/auth/status", () =>
        {
            lock (store.Gate)
            {
                var tokens = store.Table("resilient_tokens");
                var revoked = tokens.Any(t => t["revoked"]!.GetValue<bool>());
                return Api.Json(new JsonObject
                {
                    ["auth_type"] = "jwt",
                    ["has_resilient_token"] = tokens.Any(t => t["revoked"]!.GetValue<bool>() == false),
                    ["recent_invalidation"] = revoked,
                    ["invalidation_reason"] = revoked ? "revoked" : null
                });
            }
        });
        app.MapPost("/api/v1/auth/login", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            var user = Api.Str(body, "email") ?? Api.Str(body, "username") ?? "owner@shop.test";
            return Api.Json(new JsonObject { ["token"] = NewToken(), ["user"] = user, ["expires_in"] = 3600 });
        });
        app.MapPost("/api/v1/auth/logout", (HttpContext ctx) =>
        {
            var token = Api.BearerToken(ctx)!;
            lock (store.Gate)
            {
                store.RevokedTokens.Add(token);
            }

            return Api.Json(new JsonObject { ["success"] = true, ["message"] = "Logged out" });
        });
        app.MapPost("/api/v1/auth/refresh", () => Api.Json(new JsonObject { ["token"] = NewToken(), ["expires_in"] = 3600 }));
        app.MapPost("/api/v1/auth/resilient/generate", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            var days = body["expiry_days"]?.GetValue<int>() is int d && d != 0 ? d : 365;
            if (days < 0)
            {
                return Api.Invalid("expiry_days", "expiry_days must be positive");
            }

            var token = NewToken();
            lock (store.Gate)
            {
                store.Table("resilient_tokens").Add(new JsonObject { ["token"] = token, ["revoked"] = false });
            }

            return Api.Json(new JsonObject
            {
                ["token"] = token,
                ["expiry_days"] = days,
                ["expires_at"] = DateTime.UtcNow.AddDays(days).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"),
                ["displayed_once"] = true
            });
        });
        app.MapPost("/api/v1/auth/resilient/revoke", () =>
        {
            lock (store.Gate)
            {
                var active = store.Table("resilient_tokens").Where(t => !t["revoked"]!.GetValue<bool>()).ToList();
                foreach (var row in active)
                {
                    row["revoked"] = true;
                    store.RevokedTokens.Add(Api.Str(row, "token")!);
                }

                return Api.Json(new JsonObject { ["revoked"] = active.Count > 0, ["token_gen"] = TokenGeneration(store) });
            }
        });
    }

    private static string NewToken() => $"eyJhbGciOiJIUzI1NiJ9.{Api.NewId(24)}.{Api.NewId(16)}";

    /// <summary>Goes up by one each time resilient tokens are revoked.</summary>
    private static int TokenGeneration(Store store) =>
        1 + store.Table("resilient_tokens").Count(t => t["revoked"]!.GetValue<bool>());
}
