/*
 * Checks that InMemoryConfiguration stores colon-separated keys, which sections then read relative
 * to their own path. Writing a section's Value writes through to the full key, and a missing key
 * reads as null. GetChildren yields each direct child key once, and the test sorts them so the
 * comparison does not depend on their order.
 */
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
}
