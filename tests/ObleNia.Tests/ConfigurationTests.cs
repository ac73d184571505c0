using ObleNia.Client;
using ObleNia.Configuration;

namespace ObleNia.Tests;

public class ConfigurationTests
{
    [Fact]
    public void In_memory_configuration_reads_keys_sections_and_children()
    {
        var configuration = new InMemoryConfiguration();
        configuration.AddInMemory("Calrezo:BaseUrl", "http://127.0.0.1:5080");
        configuration.AddInMemory("Calrezo:Retry:MaxRetries", "5");
        configuration.AddInMemory("Logging:Level", "Debug");

        var calrezo = configuration.GetSection("Calrezo");
        var retry = calrezo.GetSection("Retry");
        retry.Value = "on";

        Assert.Equal("http://127.0.0.1:5080", calrezo["BaseUrl"]);
        Assert.Equal("5", configuration["Calrezo:Retry:MaxRetries"]);
        Assert.Equal("Calrezo:Retry", retry.Path);
        Assert.Equal("on", configuration["Calrezo:Retry"]);
        Assert.Equal(["Calrezo", "Logging"], configuration.GetChildren().Select(s => s.Key).Order());
        Assert.Equal(["BaseUrl", "Retry"], calrezo.GetChildren().Select(s => s.Key).Order());
        Assert.Null(calrezo["Missing"]);
    }

    [Fact]
    public void The_builder_sets_every_value_and_refuses_invalid_ones()
    {
        var configuration = new CalrezoConfigurationBuilder()
            .WithBaseUrl("http://127.0.0.1:5080")
            .WithTimeout(TimeSpan.FromSeconds(12.7))
            .WithMaxConcurrentRequests(4)
            .WithRetryPolicy(p => p.MaxRetries = 1)
            .WithDefaultHeader("X-Shop", "north")
            .Build();

        Assert.Equal(12, configuration.TimeoutSeconds);
        Assert.Equal(4, configuration.MaxConcurrentRequests);
        Assert.Equal(1, configuration.RetryPolicy.MaxRetries);
        Assert.Equal("north", configuration.DefaultHeaders["X-Shop"]);
        Assert.Throws<ArgumentOutOfRangeException>(() => new CalrezoConfigurationBuilder().WithMaxConcurrentRequests(0));
        Assert.Throws<ArgumentException>(() => new BaseCalrezoClient(new CalrezoConfigurationBuilder().WithBaseUrl("ftp://shop").Build()));
        Assert.Throws<ArgumentException>(() => new BaseCalrezoClient(new CalrezoConfigurationBuilder().WithTimeout(TimeSpan.Zero).Build()));
    }
}
