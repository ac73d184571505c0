using System.Runtime.CompilerServices;

namespace ObleNia.Logging;

/// <summary>
/// Extension methods for ICalrezoLogger providing structured logging support.
/// </summary>
public static class CalrezoLoggerExtensions
{
    /// <summary>
    /// Logs a trace message.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogTrace(this ICalrezoLogger logger, string message)
    {
        // The message is wrapped in StructuredLogValues with no arguments, so the formatter
        // returns it unchanged and braces in it are never parsed.
        if (!logger.IsEnabled(LogLevel.Trace)) return;
        // The shared StructuredFormatter delegate is passed so no closure is allocated per call;
        // text is produced only if the logger invokes it.
        logger.Log(LogLevel.Trace, default, new StructuredLogValues(message, []), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs a debug message.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogDebug(this ICalrezoLogger logger, string message)
    {
        // The null-conditional check makes a null logger return silently instead of throwing; the
        // Trace, Warning and Critical overloads call IsEnabled directly and need a non-null
        // logger.
        if (logger?.IsEnabled(LogLevel.Debug) != true) return;
        logger.Log(LogLevel.Debug, default, new StructuredLogValues(message, []), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs an informational message.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogInformation(this ICalrezoLogger logger, string message)
    {
        // A null logger, or IsEnabled returning false, both skip the call, because the comparison
        // is against true.
        if (logger?.IsEnabled(LogLevel.Information) != true) return;
        logger.Log(LogLevel.Information, default, new StructuredLogValues(message, []), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs a warning message.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogWarning(this ICalrezoLogger logger, string message)
    {
        // The level check comes before StructuredLogValues is built, so disabled levels cost one
        // call and no allocation.
        if (!logger.IsEnabled(LogLevel.Warning)) return;
        logger.Log(LogLevel.Warning, default, new StructuredLogValues(message, []), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs an error message.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogError(this ICalrezoLogger logger, string message)
    {
        if (!logger.IsEnabled(LogLevel.Error)) return;
        logger.Log(LogLevel.Error, default, new StructuredLogValues(message, []), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs an error message with exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogError(this ICalrezoLogger logger, Exception exception, string message)
    {
        // The exception is handed to the logger separately; the formatter ignores it, so it never
        // appears in the rendered text.
        if (logger?.IsEnabled(LogLevel.Error) != true) return;
        logger.Log(LogLevel.Error, default, new StructuredLogValues(message, []), exception, StructuredFormatter);
    }

    /// <summary>
    /// Logs a critical message.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogCritical(this ICalrezoLogger logger, string message)
    {
        if (!logger.IsEnabled(LogLevel.Critical)) return;
        logger.Log(LogLevel.Critical, default, new StructuredLogValues(message, []), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs a critical message with exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogCritical(this ICalrezoLogger logger, Exception exception, string message)
    {
        if (!logger.IsEnabled(LogLevel.Critical)) return;
        logger.Log(LogLevel.Critical, default, new StructuredLogValues(message, []), exception, StructuredFormatter);
    }

    // Structured logging with message templates

    /// <summary>
    /// Logs a trace message with structured data.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogTrace(this ICalrezoLogger logger, string messageTemplate, params object[] args)
    {
        // The check runs before any formatting, but the params array is still allocated at the
        // call site even when Trace is disabled.
        if (!logger.IsEnabled(LogLevel.Trace)) return;
        // Arguments bind to placeholders by position, not by name: "{A} {B}" with args (1, 2)
        // renders "1 2".
        logger.Log(LogLevel.Trace, default, new StructuredLogValues(messageTemplate, args), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs a debug message with structured data.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogDebug(this ICalrezoLogger logger, string messageTemplate, params object[] args)
    {
        // With a null logger this returns before args is touched, so a null args array causes no
        // failure here.
        if (logger?.IsEnabled(LogLevel.Debug) != true) return;
        logger.Log(LogLevel.Debug, default, new StructuredLogValues(messageTemplate, args), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs an informational message with structured data.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogInformation(this ICalrezoLogger logger, string messageTemplate, params object[] args)
    {
        if (logger?.IsEnabled(LogLevel.Information) != true) return;
        logger.Log(LogLevel.Information, default, new StructuredLogValues(messageTemplate, args), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs a warning message with structured data.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogWarning(this ICalrezoLogger logger, string messageTemplate, params object[] args)
    {
        if (!logger.IsEnabled(LogLevel.Warning)) return;
        logger.Log(LogLevel.Warning, default, new StructuredLogValues(messageTemplate, args), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs an error message with structured data.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogError(this ICalrezoLogger logger, string messageTemplate, params object[] args)
    {
        // If args is empty the template comes back as written, placeholders and doubled braces
        // included, because Format returns early.
        if (!logger.IsEnabled(LogLevel.Error)) return;
        logger.Log(LogLevel.Error, default, new StructuredLogValues(messageTemplate, args), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs an error message with exception and structured data.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogError(this ICalrezoLogger logger, Exception exception, string messageTemplate, params object[] args)
    {
        // This is the structured overload that also carries the exception; null handling matches
        // the plain LogError(exception, message) overload.
        if (logger?.IsEnabled(LogLevel.Error) != true) return;
        logger.Log(LogLevel.Error, default, new StructuredLogValues(messageTemplate, args), exception, StructuredFormatter);
    }

    /// <summary>
    /// Logs a critical message with structured data.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogCritical(this ICalrezoLogger logger, string messageTemplate, params object[] args)
    {
        if (!logger.IsEnabled(LogLevel.Critical)) return;
        logger.Log(LogLevel.Critical, default, new StructuredLogValues(messageTemplate, args), null, StructuredFormatter);
    }

    /// <summary>
    /// Logs a critical message with exception and structured data.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogCritical(this ICalrezoLogger logger, Exception exception, string messageTemplate, params object[] args)
    {
        // Formatting is deferred to the logger, so a template error only surfaces if the logger
        // actually renders the message.
        if (!logger.IsEnabled(LogLevel.Critical)) return;
        logger.Log(LogLevel.Critical, default, new StructuredLogValues(messageTemplate, args), exception, StructuredFormatter);
    }

    /// <summary>
    /// Reusable delegate to avoid closure allocations per log call.
    /// </summary>
    private static readonly Func<StructuredLogValues, Exception?, string> StructuredFormatter =
        static (state, _) => state.ToString();
}
