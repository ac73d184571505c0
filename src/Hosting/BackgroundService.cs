namespace ObleNia.Hosting;

/// <summary>
/// Base class for implementing a long-running background service that does not rely on Microsoft.Extensions.Hosting.
/// </summary>
public abstract class BackgroundService : IHostedService, IDisposable
{
    private Task? _executingTask = null;
    private CancellationTokenSource? _stoppingCts = null;

    /// <summary>
    /// When implemented in a derived class, defines the body of the long-running operation.
    /// </summary>
    protected abstract Task ExecuteAsync(CancellationToken stoppingToken);

    /// <summary>
    /// Gets the Task that represents the execution of this background service.
    /// </summary>
    public virtual Task? ExecutingTask => _executingTask;

    /// <summary>
    /// Cancels the running operation and releases the resources used by the service.
    /// </summary>
    public virtual void Dispose()
    {
        _stoppingCts?.Cancel();
        _stoppingCts?.Dispose();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Triggered when the application host is ready to start the service.
    /// </summary>
    public virtual Task StartAsync(CancellationToken cancellationToken)
    {
        // The linked source lets either the host token or StopAsync cancel the work.
        _stoppingCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // ExecuteAsync runs synchronously up to its first await, so a derived class that blocks
        // there delays StartAsync.
        _executingTask = ExecuteAsync(_stoppingCts.Token);
        
        // A task that already finished is returned so a startup failure or early completion
        // reaches the caller; otherwise start reports success at once.
        return _executingTask.IsCompleted 
            ? _executingTask
            : Task.CompletedTask;
    }

    /// <summary>
    /// Triggered when the application host is performing a graceful shutdown.
    /// </summary>
    public virtual async Task StopAsync(CancellationToken cancellationToken)
    {
        // StopAsync before StartAsync does nothing.
        if (_executingTask == null)
            return;

        try
        {
            await _stoppingCts?.CancelAsync()!;
        }
        finally
        {
            // This waits for the work to finish or for the caller's token to cancel, whichever
            // comes first; a fault in the work is not rethrown here.
            await Task.WhenAny(_executingTask, Task.Delay(Timeout.Infinite, cancellationToken));
        }
    }
}

/// <summary>
/// Base class for implementing a background service that runs a periodic task without requiring Microsoft.Extensions.Hosting.
/// </summary>
public abstract class TimerBackgroundService : BackgroundService
{
    private readonly bool _executeImmediately;
    private readonly TimeSpan _period;

    /// <summary>
    /// Initializes a new instance of <see cref="TimerBackgroundService"/>.
    /// </summary>
    /// <param name="period">The interval at which to run the timer.</param>
    /// <param name="executeImmediately">Whether to execute the work immediately when the service starts or wait for the first period to elapse.</param>
    protected TimerBackgroundService(TimeSpan period, bool executeImmediately = false)
    {
        _period = period;
        _executeImmediately = executeImmediately;
    }

    /// <summary>
    /// When implemented in a derived class, defines the body of the work to be performed in each interval.
    /// </summary>
    protected abstract Task DoWorkAsync(CancellationToken stoppingToken);

    /// <inheritDoc />
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // The immediate run happens before the timer exists, so the first tick comes one full
        // period after this work finishes.
        if (_executeImmediately)
            await DoWorkAsync(stoppingToken);

        // The timer ticks on its own schedule; if DoWorkAsync runs longer than the period, at most
        // one tick is kept waiting and the rest are dropped.
        using var timer = new PeriodicTimer(_period);

        while (!stoppingToken.IsCancellationRequested)
            try
            {
                // WaitForNextTickAsync returns false instead of throwing on cancellation, so this
                // break is the usual way out of the loop.
                if (!await timer.WaitForNextTickAsync(stoppingToken))
                    break;
                // Exceptions other than cancellation from DoWorkAsync leave the loop and fault the
                // executing task.
                await DoWorkAsync(stoppingToken);
            }
            catch (OperationCanceledException)
            {
                // Expected when cancellation is requested
                break;
            }
    }
}

/// <summary>
/// Provides a simple timer that signals at a fixed interval.
/// </summary>
public sealed class PeriodicTimer : IDisposable
{
    private readonly SemaphoreSlim _semaphore;
    private readonly Timer _timer;
    private bool _disposed;

    /// <summary>
    /// Initializes a new instance of the PeriodicTimer class.
    /// </summary>
    /// <param name="period">The time interval between invocations.</param>
    public PeriodicTimer(TimeSpan period)
    {
        // A zero or negative period is rejected up front because the Timer cannot represent it as
        // a repeating interval.
        if (period <= TimeSpan.Zero)
            throw new ArgumentOutOfRangeException(nameof(period), "Period must be positive");

        // A maximum count of 1 keeps at most one pending tick, so ticks missed while work runs
        // collapse into one.
        _semaphore = new SemaphoreSlim(0, 1);
        _timer = new Timer(_ =>
        {
            try
            {
                _semaphore.Release();
            }
            catch (SemaphoreFullException)
            {
                // A tick is already pending
            }
            catch (ObjectDisposedException)
            {
                // Timer fired after disposal
            }
        }, null, period, period);
    }

    /// <summary>
    /// Disposes the PeriodicTimer and releases its resources.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
            return;

        // The flag is set before disposal so a second Dispose call does nothing.
        _disposed = true;
        _timer.Dispose();
        _semaphore.Dispose();
    }

    /// <summary>
    /// Waits for the next timer tick asynchronously.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token to observe.</param>
    /// <returns>A task that completes when the next timer tick occurs, or false if cancelled.</returns>
    public async ValueTask<bool> WaitForNextTickAsync(CancellationToken cancellationToken = default)
    {
        if (_disposed)
            throw new ObjectDisposedException(nameof(PeriodicTimer));

        try
        {
            // On cancellation this returns false, which ExecuteAsync treats as a stop signal.
            await _semaphore.WaitAsync(cancellationToken);
            return true;
        }
        catch (OperationCanceledException)
        {
            return false;
        }
    }
}
