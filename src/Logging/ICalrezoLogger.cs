using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ObleNia.Logging;

/// <summary>
/// Struct with sequential, packed layout for Event ID — zero-allocation, cache-friendly
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public readonly struct EventId(int id, string? name = null) : IEquatable<EventId>
{
    /// <summary>
    /// Only Id takes part in equality and hashing; two events with the same Id and different names
    /// compare equal.
    /// </summary>
    public int Id { get; } = id;
    public string? Name { get; } = name;

    public bool Equals(EventId other) => Id == other.Id;
    public override bool Equals(object? obj) => obj is EventId other && Equals(other);
    public override int GetHashCode() => Id;
    
    public static bool operator ==(EventId left, EventId right) => left.Equals(right);
    public static bool operator !=(EventId left, EventId right) => !left.Equals(right);

    /// <summary>
    /// Falls back to the numeric Id when no name was given, e.g. new EventId(42) prints "42".
    /// </summary>
    public override string ToString() => Name ?? Id.ToString();
}

/// <summary>
/// Log entry struct handed to the provider for processing.
/// Contains level, category, state, formatter, exception and timestamp
/// </summary>
[StructLayout(LayoutKind.Auto)]
public readonly struct LogEntry<TState>
{
    public required string CategoryName { get; init; }
    public required LogLevel Level { get; init; }
    public required TState State { get; init; }
    public Exception? Exception { get; init; }
    /// <summary>
    /// Called by the provider to render State and Exception into the final message text.
    /// </summary>
    public required Func<TState, Exception?, string> Formatter { get; init; }
    public required DateTimeOffset Timestamp { get; init; }
}

/// <summary>
/// No-op logger: every level is disabled and nothing is captured
/// </summary>
public sealed class NullLogger : ICalrezoLogger
{
    /// <summary>
    /// Shared singleton; the private constructor prevents further instances.
    /// </summary>
    public static readonly NullLogger Instance = new();

    private NullLogger() { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsEnabled(LogLevel level) => false;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Log<TState>(LogLevel level, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter) { }

    /// <summary>
    /// Returns null rather than a disposable, so callers must tolerate a null scope.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IDisposable? BeginScope<TState>(TState state) => null;
}
