namespace ObleNia.Logging;

/// <summary>
/// Severity of a log entry, from the most detailed to None, which turns logging off.
/// </summary>
public enum LogLevel
{
    Trace,
    Debug,
    Information,
    Warning,
    Error,
    Critical,
    None
}
