/*
 * Tests the client's authentication features: credentials, auth status, resilient tokens, login,
 * logout and refresh. Each is checked through the typed client.Auth() API and through the raw
 * PublicApi calls, which return JSON elements with snake_case names. Every test starts its own
 * server with StandInServer.StartAsync and opens clients with server.ClientAsync. ClientAsync
 * takes an optional token to sign in with, so one test can hold several clients with different
 * tokens.
 */
using ObleNia.Client;
using ObleNia.Configuration;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Tests;

public class AuthTests
{
    [Fact]
    public async Task Credentials_describe_the_signed_in_tenant()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();

        var typed = await client.Auth().GetCredentialsAsync();
        var raw = await client.GetUnderlyingClient().PublicApi.GetAuthCredentialsAsync();

        Assert.Equal("owner@shop.test", typed.User.Email);
        Assert.Equal("Stand-in Shop", typed.Organization.NameEn);
        Assert.Equal("SAR", typed.Wallet.Currency);
        Assert.True(typed.Token.Valid);
        // CheckedAt is stamped at the time of the call, so it must be less than a minute old.
        Assert.True(DateTimeOffset.UtcNow - typed.CheckedAt < TimeSpan.FromMinutes(1));
        Assert.Equal("stand-in-shop", raw.GetProperty("organization").GetProperty("slug").GetString());
    }

    [Fact]
    public async Task Auth_status_starts_without_a_resilient_token()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();

        var status = await client.Auth().GetStatusAsync();
        var raw = await client.GetUnderlyingClient().PublicApi.GetAuthStatusAsync();

        Assert.Equal("jwt", status.AuthType);
        Assert.False(status.HasResilientToken);
        Assert.False(status.RecentInvalidation);
        Assert.Null(status.InvalidationReason);
        Assert.False(raw.GetProperty("has_resilient_token").GetBoolean());
    }

    [Fact]
    public async Task A_generated_resilient_token_signs_in()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();

        var typed = await client.Auth().GenerateResilientTokenAsync(new GenerateResilientTokenRequest { ExpiryDays = 30 });
        // The raw call sends no request body and gets the default of 365 days; each generation
        // returns a new token, which is why the two tokens differ.
        var raw = await client.GetUnderlyingClient().PublicApi.PostResilientGenerateAsync();
        await using var resilient = await server.ClientAsync(typed.Token);

        Assert.Equal(30, typed.ExpiryDays);
        Assert.True(typed.DisplayedOnce);
        Assert.Equal(365, raw.GetProperty("expiry_days").GetInt32());
        Assert.NotEqual(typed.Token, raw.GetProperty("token").GetString());
        Assert.True((await resilient.Auth().GetStatusAsync()).HasResilientToken);
        // A negative expiry is rejected with CalrezoValidationException.
        await Assert.ThrowsAsync<CalrezoValidationException>(() =>
            client.Auth().GenerateResilientTokenAsync(new GenerateResilientTokenRequest { ExpiryDays = -1 }));
    }

    [Fact]
    public async Task Revoked_resilient_tokens_are_refused()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var token = (await client.Auth().GenerateResilientTokenAsync()).Token;
        await using var resilient = await server.ClientAsync(token);

        var revoked = await client.Auth().RevokeResilientTokensAsync();
        // A second revoke finds nothing left and reports revoked false. Status then shows no
        // resilient token but a recent invalidation, and the client signed in with the revoked
        // token is refused.
        var again = await client.GetUnderlyingClient().PublicApi.PostResilientRevokeAsync();
        var status = await client.Auth().GetStatusAsync();

        Assert.True(revoked.Revoked);
        Assert.Equal(2, revoked.TokenGen);
        Assert.False(again.GetProperty("revoked").GetBoolean());
        Assert.False(status.HasResilientToken);
        Assert.True(status.RecentInvalidation);
        await Assert.ThrowsAsync<CalrezoAuthenticationException>(() => resilient.Auth().GetCredentialsAsync());
    }

    [Fact]
    public async Task Login_returns_a_token_that_signs_in()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();

        var login = await client.GetUnderlyingClient().PublicApi.PostAuthLoginAsync(new { Email = "clerk@shop.test", Password = "secret" });
        await using var clerk = await server.ClientAsync(login.GetProperty("token").GetString()!);

        Assert.Equal("clerk@shop.test", login.GetProperty("user").GetString());
        Assert.Equal(3600, login.GetProperty("expires_in").GetInt32());
        Assert.True((await clerk.Auth().GetCredentialsAsync()).Token.Valid);
    }

    [Fact]
    public async Task Login_needs_a_signed_in_client()
    {
        var server = await StandInServer.StartAsync();
        // A client built only from a BaseUrl has no token, and the login call throws
        // InvalidOperationException.
        using var client = new BaseCalrezoClient(new CalrezoConfiguration { BaseUrl = server.BaseUrl });

        await Assert.ThrowsAsync<InvalidOperationException>(() => client.PublicApi.PostAuthLoginAsync(new { Email = "clerk@shop.test" }));
    }

    [Fact]
    public async Task A_logged_out_token_is_refused()
    {
        var server = await StandInServer.StartAsync();
        await using var other = await server.ClientAsync();
        var login = await other.GetUnderlyingClient().PublicApi.PostAuthLoginAsync();
        await using var client = await server.ClientAsync(login.GetProperty("token").GetString()!);

        // Logout invalidates only this client's token, which is then refused with the Bearer
        // scheme, while the other client's token stays valid.
        var logout = await client.GetUnderlyingClient().PublicApi.PostAuthLogoutAsync();

        Assert.True(logout.GetProperty("success").GetBoolean());
        var refused = await Assert.ThrowsAsync<CalrezoAuthenticationException>(() => client.Auth().GetCredentialsAsync());
        Assert.Equal("Bearer", refused.AuthScheme);
        Assert.True((await other.Auth().GetCredentialsAsync()).Token.Valid);
    }

    [Fact]
    public async Task A_refreshed_token_replaces_the_token_of_the_signed_in_client()
    {
        var server = await StandInServer.StartAsync();
        var bearers = new List<string?>();
        // Request logging records the bearer parameter of every outgoing request, so the last
        // entry shows which token the latest call carried.
        await using var client = await server.ClientAsync(configure: b => b.WithRequestLogging(r => bearers.Add(r.Headers.Authorization?.Parameter), _ => { }));

        var refreshed = await client.GetUnderlyingClient().PublicApi.PostAuthRefreshAsync();
        var token = refreshed.GetProperty("token").GetString()!;
        await client.WithAuthenticationAsync(token);
        // A malformed token throws CalrezoInitializationException and leaves the refreshed token
        // in place; the status call below proves this by sending it as the last bearer.
        var malformed = await Assert.ThrowsAsync<CalrezoInitializationException>(() => client.WithAuthenticationAsync("not-a-jwt"));
        var status = await client.Auth().GetStatusAsync();

        Assert.NotEqual(StandInServer.Jwt, token);
        Assert.Equal(3600, refreshed.GetProperty("expires_in").GetInt32());
        Assert.Equal("Invalid JWT token format", malformed.Message);
        Assert.Equal(token, bearers[^1]);
        Assert.NotNull(status);
    }
}
