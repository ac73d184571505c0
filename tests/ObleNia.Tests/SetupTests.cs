using ObleNia.Client;
using ObleNia.Configuration;
using ObleNia.Exceptions;

namespace ObleNia.Tests;

public class SetupTests
{
    [Fact]
    public async Task A_client_refuses_requests_before_sign_in()
    {
        var server = await StandInServer.StartAsync();
        using var client = new BaseCalrezoClient(new CalrezoConfigurationBuilder().WithBaseUrl(server.BaseUrl).Build());

        await Assert.ThrowsAsync<InvalidOperationException>(() => client.Health.GetSystemHealthAsync());
    }

    [Fact]
    public async Task Sign_in_with_a_malformed_token_fails()
    {
        var server = await StandInServer.StartAsync();

        await Assert.ThrowsAsync<CalrezoInitializationException>(() => server.ClientAsync("not-a-jwt"));
    }

    [Fact]
    public async Task Sign_in_reads_the_health_and_the_credentials()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();

        var credentials = await client.Auth().GetCredentialsAsync();

        Assert.Equal("org-1", credentials.Organization.Id);
        Assert.Equal("unpaid", credentials.Billing!.Status);
    }
}
