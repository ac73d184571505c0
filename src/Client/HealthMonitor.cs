/*
 * Collects per-endpoint request counts and durations, logs a summary of them once a minute, then
 * clears them. RecordRequestMetrics accumulates into a concurrent dictionary keyed by endpoint. A
 * timer created by Start calls ReportMetrics, which reads and resets each entry under the same
 * per-entry lock. Without a logger, neither collection nor reporting happens.
 */
using System.Collections.Concurrent;
using ObleNia.Logging;

namespace ObleNia.Client;

internal sealed class HealthMonitor : IHealthMonitor
{
    private readonly ICalrezoLogger? _logger;
    private readonly ConcurrentDictionary<string, EndpointMetrics> _metrics;
    /// <summary>
    /// Created only by Start and disposed by Stop; it stays null when there is no logger.
    /// </summary>
    private Timer? _reportingTimer;

    public HealthMonitor(ICalrezoLogger? logger)
    {
        _logger = logger;
        _metrics = new ConcurrentDictionary<string, EndpointMetrics>();
    }

    public void Start()
    {
        if (_logger == null)
            return;

        // The first report runs one minute after Start and then every minute on a thread-pool
        // thread, concurrently with RecordRequestMetrics calls.
        _reportingTimer = new Timer(ReportMetrics, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
    }

    public void Stop()
    {
        _reportingTimer?.Dispose();
    }

    public void RecordRequestMetrics(string endpoint, TimeSpan duration, bool failed)
    {
        if (_logger == null)
            return;

        // GetOrAdd keeps one EndpointMetrics per endpoint, and entries are never removed here.
        var metrics = _metrics.GetOrAdd(endpoint, _ => new EndpointMetrics());

        // Locking the entry itself pairs with the lock in ReportMetrics, so a report never reads
        // half-updated counters or resets between these updates.
        lock (metrics)
        {
            metrics.TotalRequests++;
            metrics.TotalDuration += duration;
            if (failed)
                metrics.FailedRequests++;

            if (duration > metrics.MaxDuration)
                metrics.MaxDuration = duration;

            // Zero marks an unset minimum after construction or Reset, so the first request in
            // each interval sets it.
            if (metrics.MinDuration == TimeSpan.Zero || duration < metrics.MinDuration)
                metrics.MinDuration = duration;
        }
    }

    private void ReportMetrics(object? state)
    {
        if (_metrics.IsEmpty)
            return;

        // ToArray takes a snapshot, so endpoints added during the report do not disturb
        // enumeration.
        foreach (var (endpoint, metrics) in _metrics.ToArray())
        {
            lock (metrics)
            {
                // Entries reset by an earlier report stay in the dictionary with zero requests;
                // skipping them avoids dividing by zero and logging empty lines.
                if (metrics.TotalRequests == 0)
                    continue;

                var averageMs = metrics.TotalDuration.TotalMilliseconds / metrics.TotalRequests;
                // Example: 4 requests, 1 failed and 200 ms in total give Success=75.0% and
                // Avg=50.0ms.
                var successRate = ((metrics.TotalRequests - metrics.FailedRequests) * 100.0) / metrics.TotalRequests;

                _logger?.LogInformation(
                    "Endpoint metrics for {Endpoint}: Requests={Requests}, Success={SuccessRate:F1}%, Avg={AvgMs:F1}ms, Min={MinMs:F1}ms, Max={MaxMs:F1}ms",
                    endpoint, 
                    metrics.TotalRequests, 
                    successRate, 
                    averageMs,
                    metrics.MinDuration.TotalMilliseconds,
                    metrics.MaxDuration.TotalMilliseconds);

                // Reset metrics for next interval
                metrics.Reset();
            }
        }
    }

    /// <summary>
    /// Mutable counters for one endpoint; both readers and writers lock on the instance.
    /// </summary>
    private class EndpointMetrics
    {
        public long TotalRequests { get; set; }
        public long FailedRequests { get; set; }
        public TimeSpan TotalDuration { get; set; }
        public TimeSpan MinDuration { get; set; }
        public TimeSpan MaxDuration { get; set; }

        public void Reset()
        {
            TotalRequests = 0;
            FailedRequests = 0;
            TotalDuration = TimeSpan.Zero;
            MinDuration = TimeSpan.Zero;
            MaxDuration = TimeSpan.Zero;
        }
    }
}
