using System.Runtime.CompilerServices;

namespace ObleNia.Logging;

/// <summary>
/// Represents a type that can write log messages.
/// </summary>
public interface ICalrezoLogger
{
    /// <summary>
    /// Checks if the given log level is enabled.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    bool IsEnabled(LogLevel level);

    /// <summary>
    /// Writes a log entry.
    /// </summary>
    void Log<TState>(LogLevel level, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter);

    /// <summary>
    /// Begins a new logging scope.
    /// </summary>
    IDisposable? BeginScope<TState>(TState state) where TState : notnull;
}
