namespace ObleNia.Client;

/// <summary>
/// Monitors health of the Calrezo client and API connectivity.
/// </summary>
internal interface IHealthMonitor
{
    /// <summary>
    /// Starts health monitoring.
    /// </summary>
    void Start();

    /// <summary>
    /// Stops health monitoring.
    /// </summary>
    void Stop();

    /// <summary>
    /// Records metrics for a completed request.
    /// </summary>
    /// <param name="endpoint">The request endpoint.</param>
    /// <param name="duration">The elapsed time for the request.</param>
    /// <param name="failed">Whether the request failed.</param>
    void RecordRequestMetrics(string endpoint, TimeSpan duration, bool failed);
}
