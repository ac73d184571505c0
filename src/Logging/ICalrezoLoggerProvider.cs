namespace ObleNia.Logging;

/// <summary>
/// Provides logging infrastructure.
/// </summary>
public interface ICalrezoLoggerProvider : IDisposable
{
    /// <summary>
    /// Creates a new logger for the specified category.
    /// </summary>
    ICalrezoLogger CreateLogger(string categoryName);

    /// <summary>
    /// Writes a log entry using the structured LogEntry approach.
    /// </summary>
    void Log<TState>(in LogEntry<TState> entry);

    /// <summary>
    /// Begins a new logging scope.
    /// </summary>
    IDisposable? CreateScope<TState>(TState state);
}
