/*
 * Checks the console logger's line format and level filtering. It redirects Console.Out into a
 * StringWriter while a logger writes, then matches the captured text.
 */
using ObleNia.Logging;

namespace ObleNia.Tests;

public class LoggingTests
{
    /// <summary>
    /// Console.Out is restored in finally, so a throwing action cannot leave the process writing
    /// into the buffer.
    /// </summary>
    private static string CaptureConsole(Action write)
    {
        var original = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            write();
        }
        finally
        {
            Console.SetOut(original);
        }

        return output.ToString();
    }

    [Fact]
    public void Console_logger_writes_level_category_and_rendered_template()
    {
        var output = CaptureConsole(() =>
        {
            var logger = new CalrezoLogger<LoggingTests>(new ConsoleLoggerProvider(LogLevel.Debug));
            // {Qty:F1} renders 2.5 as 2.5 and {{ becomes a literal brace, giving "Stock of SKU-1
            // is 2.5 {units".
            logger.LogInformation("Stock of {Sku} is {Qty:F1} {{units", "SKU-1", 2.5);
            logger.LogError(new InvalidOperationException("boom"), "Sync of {Sku} failed", "SKU-2");
            logger.LogTrace("below the minimum level");
        });

        var lines = output.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        // Each line starts with a [HH:mm:ss.fff] time, then the level, then the category shown as
        // the bare class name.
        Assert.Matches(@"^\[\d\d:\d\d:\d\d\.\d{3}\] INFO LoggingTests: Stock of SKU-1 is 2\.5 \{units$", lines[0]);
        Assert.EndsWith("ERROR LoggingTests: Sync of SKU-2 failed", lines[1]);
        // The exception follows on its own line, starting with its type name and message.
        Assert.StartsWith("System.InvalidOperationException: boom", lines[2]);
        // Trace is below the provider's Debug minimum, so it is dropped.
        Assert.DoesNotContain("below the minimum level", output);
    }

    [Fact]
    public void Interpolated_messages_and_the_provider_minimum_apply()
    {
        var output = CaptureConsole(() =>
        {
            // The category ObleNia.Client.Orders is printed as its last segment, Orders, as the
            // assertion below expects.
            var logger = new ConsoleLoggerProvider(LogLevel.Warning).CreateLogger("ObleNia.Client.Orders");
            var count = 3;
            logger.LogWarning($"{count} orders late");
            // Information is below the Warning minimum and is dropped; NullLogger writes nothing
            // even at Critical.
            logger.LogInformation($"{count} orders on time");
            NullLogger.Instance.LogCritical("never written");
        });

        Assert.Contains("WARN Orders: 3 orders late", output);
        Assert.DoesNotContain("on time", output);
        Assert.DoesNotContain("never written", output);
    }
}
