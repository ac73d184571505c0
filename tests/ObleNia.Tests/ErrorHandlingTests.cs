/*
 * Exercises how the client turns HTTP failures into typed exceptions and how its request pipeline
 * reacts to them. It covers status-to-exception mapping, parsing of many error-body shapes,
 * retries, a per-endpoint circuit breaker, request hooks and default headers, and checks that run
 * before anything is sent. Some tests run against StandInServer. Others use ClientOverAsync, which
 * connects a BaseCalrezoClient to an AnsweringHandler so that a delegate decides every response;
 * Reply, imported statically from AnsweringHandler, builds those responses.
 */
using System.Diagnostics;
using System.Net;
using ObleNia.Client;
using ObleNia.Configuration;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;
using static ObleNia.Tests.AnsweringHandler;

namespace ObleNia.Tests;

public class ErrorHandlingTests
{
    [Fact]
    public async Task Stand_in_errors_map_to_exceptions()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var typed = client.GetUnderlyingClient();

        // The server rejects a negative ExpiryDays, and the error is reported under the snake_case
        // field name expiry_days.
        var invalid = await Assert.ThrowsAsync<CalrezoValidationException>(() =>
            typed.PublicApi.PostResilientGenerateAsync(new { ExpiryDays = -5 }));
        var missing = await Assert.ThrowsAsync<CalrezoNotFoundException>(() => typed.Products.GetByIvIdAsync("NO-SUCH-PRODUCT"));
        // Logging out first means the status call that follows has no valid session, which should
        // end as a non-transient authentication error.
        await typed.PublicApi.PostAuthLogoutAsync();
        var refused = await Assert.ThrowsAsync<CalrezoAuthenticationException>(() => typed.Auth.GetStatusAsync());

        Assert.True(invalid.HasFieldError("expiry_days"));
        // The message carries the server text, then the error code in parentheses, then a request
        // ID line.
        Assert.StartsWith("expiry_days must be positive (Code: VALIDATION_ERROR)", invalid.Message);
        Assert.Contains("Request ID: ", invalid.Message);
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
        Assert.EndsWith("not found", missing.Message);
        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
        Assert.False(refused.IsTransient());
    }

    [Fact]
    public async Task Other_statuses_map_to_exceptions()
    {
        // Each case pairs a status and body with the exception type expected. 418 has no dedicated
        // type, so it falls back to the base CalrezoApiException, with code and details taken from
        // the body.
        var cases = new (int Status, string Body, Type Expected)[]
        {
            (403, """{"error":"forbidden"}""", typeof(CalrezoAuthorizationException)),
            (409, """{"error":"taken","details":{"iv_id":"already used"}}""", typeof(CalrezoConflictException)),
            (422, """{"error":"bad","request_id":"r-1"}""", typeof(CalrezoValidationException)),
            (429, """{"error":"slow down"}""", typeof(CalrezoRateLimitException)),
            (500, "", typeof(CalrezoServerException)),
            (503, "", typeof(CalrezoServerException)),
            (418, """{"error":"teapot","code":"TEA","meta":{"cups":2}}""", typeof(CalrezoApiException))
        };

        foreach (var (status, body, expected) in cases)
        {
            // Every reply carries Retry-After: 7, but only the rate-limit case is expected to turn
            // it into a retry delay.
            using var typed = await ClientOverAsync(_ => Reply(status, body, r => r.Headers.Add("Retry-After", "7")));

            // ThrowsAnyAsync accepts any subclass, so the exact type is checked on the next line.
            var ex = await Assert.ThrowsAnyAsync<CalrezoApiException>(() => typed.PublicApi.PostAuthRefreshAsync());

            Assert.IsType(expected, ex);
            switch (ex)
            {
                case CalrezoConflictException conflict:
                    Assert.Equal("already used", Assert.Single(conflict.GetAllValidationErrors()).Message);
                    break;
                case CalrezoValidationException validation:
                    Assert.Equal("r-1", validation.RequestId);
                    break;
                case CalrezoRateLimitException rateLimit:
                    Assert.Equal<TimeSpan?>(TimeSpan.FromSeconds(7), rateLimit.GetRetryDelay());
                    break;
                case CalrezoServerException server:
                    // Both 500 and 503 map to the same type but keep their own status, and both
                    // count as transient.
                    Assert.Equal(status, (int)server.StatusCode);
                    Assert.True(server.IsTransient());
                    break;
                case CalrezoAuthorizationException:
                    Assert.Equal("forbidden", ex.Message);
                    break;
                default:
                    Assert.Equal((HttpStatusCode)418, ex.StatusCode);
                    Assert.Equal("TEA", ex.ErrorCode);
                    // The numeric detail value 2 is expected back as the string "2", so detail
                    // values are exposed as strings.
                    Assert.Equal("2", ex.Details["cups"]);
                    break;
            }
        }
    }

    [Fact]
    public async Task Error_bodies_are_parsed_in_every_shape()
    {
        var logs = new CapturedLogs();
        // The body mixes several error conventions at once: a non-string error, message,
        // error_code, trace_id, a details array, an errors map whose values are either arrays or
        // single strings, and a violations array using property and description. All of them are
        // expected to merge into one list of validation errors.
        var body = """
            {"error":{"nested":true},"message":"Rejected","error_code":"E1","trace_id":"t-9",
             "details":[{"field":"name","message":"too long","code":"VALUE_TOO_LONG"}],
             "errors":{"email":["missing","malformed"],"phone":"short"},
             "violations":[{"property":"age","description":"negative"}]}
            """;
        // Only the login path gets the rich 422 body; every other path, here the logout, gets a
        // 500 with an HTML body.
        using var typed = await ClientOverAsync(r => r.RequestUri!.AbsolutePath == "/api/v1/auth/login"
            ? Reply(422, body)
            : Reply(500, "<html>down</html>"), logger: logs);

        var invalid = await Assert.ThrowsAsync<CalrezoValidationException>(() => typed.PublicApi.PostAuthLoginAsync());
        var down = await Assert.ThrowsAsync<CalrezoServerException>(() => typed.PublicApi.PostAuthLogoutAsync());

        // The order follows details, then errors with one entry per message (so email appears
        // twice), then violations.
        Assert.Equal(["name", "email", "email", "phone", "age"], invalid.ValidationErrors.Select(e => e.Field));
        Assert.Equal("VALUE_TOO_LONG", invalid.GetFieldErrors("name")[0].Code);
        Assert.StartsWith("Rejected (Code: E1)\nValidation errors:\n  - name: too long\n", invalid.Message);
        Assert.EndsWith("  - age: negative\nRequest ID: t-9\n", invalid.Message);
        // trace_id is accepted in place of request_id and also closes the message.
        Assert.Equal("t-9", invalid.RequestId);
        // A non-JSON body is kept verbatim in the message, and the failed parse is logged as a
        // warning instead of throwing.
        Assert.Equal("API request failed with status InternalServerError (500): <html>down</html>", down.Message);
        Assert.Contains(logs.Lines, l => l.StartsWith("Warning: Failed to parse error response as JSON: "));
    }

    [Fact]
    public async Task Replay_safe_requests_are_retried_and_posts_are_not()
    {
        // Attempts are counted per HTTP method. GET and POST always get 503, while PUT gets 429
        // first and 200 on its second attempt.
        var attempts = new Dictionary<string, int> { ["GET"] = 0, ["POST"] = 0, ["PUT"] = 0 };
        using var typed = await ClientOverAsync(r =>
        {
            var n = ++attempts[r.Method.Method];
            return r.Method == HttpMethod.Put && n > 1
                ? Reply(200, """{"ok":true}""")
                : Reply(r.Method == HttpMethod.Put ? 429 : 503, "", h => h.Headers.Add("Retry-After", "1"));
        }, b => b.WithRetryPolicy(p => { p.MaxRetries = 2; p.InitialDelay = TimeSpan.FromMilliseconds(1); }));
        var clock = Stopwatch.StartNew();

        // With MaxRetries 2 the GET is sent three times before the 503 surfaces, but the POST is
        // sent only once.
        await Assert.ThrowsAsync<CalrezoServerException>(() => typed.PublicApi.GetV1TelemetryAsync());
        await Assert.ThrowsAsync<CalrezoServerException>(() => typed.PublicApi.PostAuthRefreshAsync());
        // The PUT succeeds after its 429 is retried, so PUT counts as replay-safe here.
        var put = await typed.PublicApi.PutBranchesWorkingHoursAsync("B1", new { Monday = new { Closed = true } });

        Assert.Equal(3, attempts["GET"]);
        Assert.Equal(1, attempts["POST"]);
        Assert.Equal(2, attempts["PUT"]);
        Assert.True(put.GetProperty("ok").GetBoolean());
        // Three retries happen in all, two for GET and one for PUT. Each waits the one-second
        // Retry-After rather than the 1 ms InitialDelay, so at least three seconds pass.
        Assert.True(clock.Elapsed >= TimeSpan.FromSeconds(3), "each Retry-After of 1 s is waited");
    }

    [Fact]
    public async Task Repeated_failures_open_the_breaker_of_that_endpoint_only()
    {
        var server = await StandInServer.StartAsync();
        var sent = new List<string>();
        // The request hook records every outgoing URI, which shows how many product lookups
        // actually reached the server.
        await using var client = await server.ClientAsync(configure: b => b.WithRequestLogging(r => sent.Add(r.RequestUri!.OriginalString), _ => { }));
        var products = client.GetUnderlyingClient().Products;

        // Five 404s on the same path trip the breaker, even though a 404 is not transient.
        for (var i = 0; i < 5; i++)
        {
            await Assert.ThrowsAsync<CalrezoNotFoundException>(() => products.GetByIvIdAsync("NO-SUCH-PRODUCT"));
        }

        // The sixth call is refused by the client with a server exception, and the log shows only
        // five lookups went out.
        var open = await Assert.ThrowsAsync<CalrezoServerException>(() => products.GetByIvIdAsync("NO-SUCH-PRODUCT"));
        Assert.Equal("Service temporarily unavailable due to repeated failures", open.Message);
        Assert.Equal(5, sent.Count(p => p.EndsWith("/NO-SUCH-PRODUCT")));
        // A different product path still reaches the server, so the breaker applies to that
        // endpoint only, and the credentials call also still works.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => products.GetByIvIdAsync("OTHER-PRODUCT"));
        Assert.Equal("org-1", (await client.Auth().GetCredentialsAsync()).Organization.Id);
    }

    [Fact]
    public async Task Hooks_see_the_traffic_and_default_headers_go_out()
    {
        var server = await StandInServer.StartAsync();
        var shops = new List<string>();
        var statuses = new List<int>();
        var errors = new List<string>();
        // Default headers go out on every request the hooks see.
        await using var client = await server.ClientAsync(configure: b => b
            .WithDefaultHeader("X-Shop", "main")
            .WithDefaultHeader("X-API-Key", "shop-key")
            .WithRequestLogging(r => shops.Add(string.Join(",", r.Headers.GetValues("X-Shop"))), r => statuses.Add((int)r.StatusCode))
            .OnError(errors.Add));
        var typed = client.GetUnderlyingClient();

        await typed.PublicApi.PostAuthLogoutAsync();
        var credentials = await typed.Auth.GetCredentialsAsync();
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => typed.Products.GetByIvIdAsync("NO-SUCH-PRODUCT"));

        Assert.False(credentials.Token.Valid);
        // Three calls are made below, yet four requests are logged, so one request made during
        // client setup also passes through the hooks.
        Assert.Equal(["main", "main", "main", "main"], shops);
        Assert.Equal([200, 200, 200, 404], statuses);
        // OnError receives only the failed 404, with its status in the text.
        Assert.StartsWith("API Error 404: ", Assert.Single(errors));
    }

    [Fact]
    public async Task Local_checks_fail_before_anything_is_sent()
    {
        var server = await StandInServer.StartAsync();
        var sent = 0;
        await using var client = await server.ClientAsync(configure: b => b.WithRequestLogging(_ => sent++, _ => { }));
        // The counter is reset after client setup so that only requests from the checks below are
        // counted.
        sent = 0;

        // Validate steps run in order, and the first check that yields false supplies the
        // validation message, so ExecuteAsync sends nothing.
        var ex = await Assert.ThrowsAsync<CalrezoValidationException>(() => client.Products().Delete("P1")
            .Validate(() => Task.FromResult(true), "first check")
            .Validate(() => Task.FromResult(false), "deleting P1 is not allowed")
            .ExecuteAsync());
        // Both empty fields, Label and City, are reported in that order, while the other values
        // pass.
        var address = new AddressRequest { Label = "", AddressLine1 = "1 Main St", City = "", State = "Riyadh", Country = "sa" };
        // Monday, given only an opening time, is the one day flagged; a Tuesday marked closed
        // needs no times.
        var hours = new WorkingHours { Monday = new DaySchedule { Open = "09:00" }, Tuesday = new DaySchedule { Closed = true } };
        // Of the two status values, only closed is reported as invalid.
        var search = new CustomerSearchRequest { Status = ["active", "closed"] };
        var noContact = new Customer { Id = "abcdefghij", FirstName = "Ana", LastName = "Haddad", OrganizationId = "org1" };

        Assert.Equal("deleting P1 is not allowed", ex.Message);
        Assert.Equal(0, sent);
        Assert.False(address.IsValid(out var addressErrors));
        Assert.Equal(["Label is required", "City is required"], addressErrors);
        Assert.Equal(["Monday"], hours.Validate().SelectMany(r => r.MemberNames));
        Assert.False(search.IsValid(out var searchErrors));
        Assert.StartsWith("Invalid status values: closed.", Assert.Single(searchErrors));
        Assert.True(noContact.TryValidate(out _));
        // A customer with neither email nor phone validates, but a malformed email makes it fail.
        Assert.False((noContact with { Email = "ana" }).TryValidate(out var customerErrors));
        Assert.Equal("Invalid email format", Assert.Single(customerErrors).ErrorMessage);
    }

    /// <summary>A signed-in client whose every request is answered by <paramref name="answer"/> (health excepted).</summary>
    internal static async Task<BaseCalrezoClient> ClientOverAsync(
        Func<HttpRequestMessage, HttpResponseMessage> answer,
        Action<CalrezoConfigurationBuilder>? configure = null,
        ICalrezoLoggerProvider? logger = null)
    {
        var builder = new CalrezoConfigurationBuilder().WithBaseUrl("http://127.0.0.1:1");
        configure?.Invoke(builder);
        var configuration = builder.Build();
        // The logger is attached after Build and stays null when no provider is given.
        configuration.Logger = logger == null ? null : new CalrezoLogger<BaseCalrezoClient>(logger);
        // Health requests always get a healthy reply whatever the delegate returns, so the error a
        // delegate gives cannot affect client setup.
        var client = new BaseCalrezoClient(configuration, new HttpClient(new AnsweringHandler(r =>
            r.RequestUri!.AbsolutePath == "/api/v1/health" ? Reply(200, """{"status":"healthy"}""") : answer(r))));
        // Signs in with the shared token so each test starts authenticated.
        await client.InitializeAsync(StandInServer.Jwt);
        return client;
    }
}
