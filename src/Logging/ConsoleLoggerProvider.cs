/*
 * Routes log calls to a colored console writer. A logger (CalrezoLogger<T> for any provider, or
 * the nested ConsoleLogger returned by CreateLogger) checks its level, packs the call into a
 * LogEntry struct and passes it by readonly reference to the provider. ConsoleLoggerProvider.Log
 * checks its own minimum again and formats outside the lock. It then writes timestamp, level tag,
 * short category and message under one lock shared by its loggers. Scopes are not supported, and
 * both BeginScope paths end in null.
 */
using System.Runtime.CompilerServices;
using System.Threading;

namespace ObleNia.Logging;

/// <summary>
/// Adds no members; the covariant T only lets a logger typed for a derived class stand in where one
/// for its base class is expected.
/// </summary>
public interface ICalrezoLogger<out T> : ICalrezoLogger { }

/// <summary>
/// Generic logger taking its category name from typeof(T)
/// The name is resolved once, in the constructor
/// </summary>
public sealed class CalrezoLogger<T> : ICalrezoLogger<T>
{
    private readonly string _categoryName;
    private readonly LogLevel _minLevel;
    private readonly ICalrezoLoggerProvider _provider;
    
    public CalrezoLogger(ICalrezoLoggerProvider provider, LogLevel minLevel = LogLevel.Information)
    {
        // The category name is fixed per closed generic type at construction, so Log never
        // recomputes it.
        _categoryName = TypeNameHelper.GetTypeDisplayName(typeof(T));
        _minLevel = minLevel;
        _provider = provider ?? throw new ArgumentNullException(nameof(provider));
    }
    
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsEnabled(LogLevel level) => level >= _minLevel && level != LogLevel.None;

    public void Log<TState>(LogLevel level, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        // Returning before the entry is built means the formatter is never invoked and no
        // timestamp is taken for filtered levels.
        if (!IsEnabled(level)) return;
        
        var entry = new LogEntry<TState>
        {
            CategoryName = _categoryName,
            Level = level,
            State = state,
            Exception = exception,
            Formatter = formatter,
            Timestamp = DateTimeOffset.UtcNow
        };
        
        // Passed by readonly reference so the provider reads the struct without copying it.
        _provider.Log(in entry);
    }

    public IDisposable? BeginScope<TState>(TState state) => _provider.CreateScope(state);
}

/// <summary>
/// Console logger provider — writes to the console
/// Lock is acquired per-log so lines from different threads don't interleave
/// </summary>
public sealed class ConsoleLoggerProvider : ICalrezoLoggerProvider, IDisposable
{
    /// <summary>
    /// One lock per provider, shared by every ConsoleLogger it creates, so writes from this
    /// provider's loggers do not interleave.
    /// </summary>
    private readonly Lock _lock = new();
    private readonly LogLevel _minLevel;
    
    public ConsoleLoggerProvider(LogLevel minLevel = LogLevel.Information) => _minLevel = minLevel;
    
    public ICalrezoLogger CreateLogger(string categoryName) => new ConsoleLogger(categoryName, _minLevel, this);
    
    public void Log<TState>(in LogEntry<TState> entry)
    {
        // Second filter: a CalrezoLogger can have a lower minimum than this provider, and this
        // check makes the provider's level win.
        if (entry.Level < _minLevel) return;
        
        // Format once before acquiring the lock
        var message = entry.Formatter(entry.State, entry.Exception);
        // The timestamp is UTC and keeps only the time of day with milliseconds, e.g.
        // 14:03:07.042.
        var timestamp = entry.Timestamp.ToString("HH:mm:ss.fff");
        var logTypeStr = GetLogLevelString(entry.Level);
        var categoryShort = GetShortCategoryName(entry.CategoryName);
        
        using (_lock.EnterScope())
        {
            // The level tag is printed in its level color and the category in gray; restoring the
            // saved color prints the message in the prior color.
            var oldColor = Console.ForegroundColor;
            Console.ForegroundColor = GetLogLevelColor(entry.Level);
            Console.Write($"[{timestamp}] {logTypeStr} ");
            Console.ForegroundColor = ConsoleColor.Gray;
            Console.Write($"{categoryShort}: ");
            Console.ForegroundColor = oldColor;
            Console.WriteLine(message);
            
            // The exception's full text follows the message in red, then the saved color is
            // restored again.
            if (entry.Exception != null)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine(entry.Exception);
                Console.ForegroundColor = oldColor;
            }
        }
    }
    
    public IDisposable? CreateScope<TState>(TState state) => null; // Console doesn't support scopes
    
    public void Dispose() { } // Nothing to flush
    
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static string GetLogLevelString(LogLevel level) => level switch
    {
        LogLevel.Trace => "TRACE",
        LogLevel.Debug => "DEBUG",
        LogLevel.Information => "INFO",
        LogLevel.Warning => "WARN",
        LogLevel.Error => "ERROR",
        LogLevel.Critical => "CRITICAL",
        _ => "NONE"
    };
    
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static ConsoleColor GetLogLevelColor(LogLevel level) => level switch
    {
        LogLevel.Trace => ConsoleColor.Gray,
        LogLevel.Debug => ConsoleColor.Gray,
        LogLevel.Information => ConsoleColor.White,
        LogLevel.Warning => ConsoleColor.Yellow,
        LogLevel.Error => ConsoleColor.Red,
        LogLevel.Critical => ConsoleColor.DarkRed,
        _ => ConsoleColor.White
    };
    
    /// <summary>
    /// Keeps the text after the last dot, e.g. "ObleNia.Client.SkuApi" becomes "SkuApi"; a name
    /// without dots is returned unchanged.
    /// </summary>
    private static string GetShortCategoryName(string categoryName)
    {
        // A trailing dot yields an empty short name, e.g. "Foo." becomes "".
        var lastDot = categoryName.LastIndexOf('.');
        return lastDot >= 0 ? categoryName[(lastDot + 1)..] : categoryName;
    }

    /// <summary>
    /// Explicit interface implementation forwarding to the public Log method
    /// </summary>
    void ICalrezoLoggerProvider.Log<TState>(in LogEntry<TState> entry) => Log(in entry);
    
    /// <summary>
    /// Per-category console logger; scopes are not supported
    /// </summary>
    private sealed class ConsoleLogger : ICalrezoLogger
    {
        private readonly string _categoryName;
        private readonly LogLevel _minLevel;
        private readonly ConsoleLoggerProvider _provider;
        
        public ConsoleLogger(string categoryName, LogLevel minLevel, ConsoleLoggerProvider provider)
        {
            _categoryName = categoryName;
            _minLevel = minLevel;
            _provider = provider;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsEnabled(LogLevel level) => level >= _minLevel && level != LogLevel.None;

        /// <summary>
        /// Same filtering and entry building as CalrezoLogger, but calls the provider's public Log
        /// directly on the concrete type.
        /// </summary>
        public void Log<TState>(LogLevel level, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            if (!IsEnabled(level)) return;
            
            var entry = new LogEntry<TState>
            {
                CategoryName = _categoryName,
                Level = level,
                State = state,
                Exception = exception,
                Formatter = formatter,
                Timestamp = DateTimeOffset.UtcNow
            };
            
            _provider.Log(in entry);
        }

        public IDisposable? BeginScope<TState>(TState state) => null;
    }
}
