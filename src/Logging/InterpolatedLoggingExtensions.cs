using System.Runtime.CompilerServices;

namespace ObleNia.Logging;

/// <summary>
/// Interpolated string handler for high-performance logging.
/// </summary>
[InterpolatedStringHandler]
public ref struct LogInterpolatedStringHandler
{
    private DefaultInterpolatedStringHandler _handler;

    public LogInterpolatedStringHandler(int literalLength, int formattedCount)
    {
        // The compiler builds the text while evaluating the interpolated string at the call site,
        // before any level check.
        _handler = new DefaultInterpolatedStringHandler(literalLength, formattedCount);
    }

    public void AppendLiteral(string value)
    {
        _handler.AppendLiteral(value);
    }

    public void AppendFormatted<T>(T value)
    {
        _handler.AppendFormatted(value);
    }

    public void AppendFormatted<T>(T value, string? format)
    {
        _handler.AppendFormatted(value, format);
    }

    public void AppendFormatted<T>(T value, int alignment)
    {
        _handler.AppendFormatted(value, alignment);
    }

    public void AppendFormatted<T>(T value, int alignment, string? format)
    {
        _handler.AppendFormatted(value, alignment, format);
    }

    /// <summary>
    /// ToString also returns the DefaultInterpolatedStringHandler buffer to the pool, so it must be
    /// called at most once.
    /// </summary>
    public override string ToString()
    {
        return _handler.ToString();
    }
}

/// <summary>
/// Extensions for interpolated string logging.
/// </summary>
public static class InterpolatedLoggingExtensions
{
    /// <summary>
    /// Logs a trace message using interpolated string syntax.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogTrace(this ICalrezoLogger logger, ref LogInterpolatedStringHandler handler)
    {
        // The handler has no constructor taking the logger and level, so interpolation has already
        // run even when Trace is disabled.
        if (!logger.IsEnabled(LogLevel.Trace)) return;
        // The text is already formatted, and the empty argument array makes the formatter return
        // it as is, braces included.
        logger.Log(LogLevel.Trace, default, new StructuredLogValues(handler.ToString(), []), null, static (s, _) => s.ToString());
    }

    /// <summary>
    /// Logs an informational message using interpolated string syntax.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogInformation(this ICalrezoLogger logger, ref LogInterpolatedStringHandler handler)
    {
        // Returning here leaves the handler unread and its pooled buffer unreturned.
        if (!logger.IsEnabled(LogLevel.Information)) return;
        logger.Log(LogLevel.Information, default, new StructuredLogValues(handler.ToString(), []), null, static (s, _) => s.ToString());
    }

    /// <summary>
    /// Logs a warning message using interpolated string syntax.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogWarning(this ICalrezoLogger logger, ref LogInterpolatedStringHandler handler)
    {
        if (!logger.IsEnabled(LogLevel.Warning)) return;
        logger.Log(LogLevel.Warning, default, new StructuredLogValues(handler.ToString(), []), null, static (s, _) => s.ToString());
    }

    /// <summary>
    /// Logs an error message using interpolated string syntax.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogError(this ICalrezoLogger logger, ref LogInterpolatedStringHandler handler)
    {
        if (!logger.IsEnabled(LogLevel.Error)) return;
        logger.Log(LogLevel.Error, default, new StructuredLogValues(handler.ToString(), []), null, static (s, _) => s.ToString());
    }

    /// <summary>
    /// Logs a critical message using interpolated string syntax.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void LogCritical(this ICalrezoLogger logger, ref LogInterpolatedStringHandler handler)
    {
        if (!logger.IsEnabled(LogLevel.Critical)) return;
        logger.Log(LogLevel.Critical, default, new StructuredLogValues(handler.ToString(), []), null, static (s, _) => s.ToString());
    }
}
