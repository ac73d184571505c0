/*
 * Tests the hosting primitives: a BackgroundService that runs until StopAsync cancels its token, a
 * TimerBackgroundService subclass that counts its ticks, and the library's own PeriodicTimer. Each
 * test starts a service, lets it run, stops it, and checks that the work both happened and then
 * ceased.
 */
using ObleNia.Hosting;

namespace ObleNia.Tests;

public class HostingTests
{
    private sealed class Ticker(TimeSpan period, bool immediately) : TimerBackgroundService(period, immediately)
    {
        /// <summary>
        /// Incremented atomically because the ticks run on the service's own thread while the test
        /// reads the count.
        /// </summary>
        public int Ticks;

        protected override Task DoWorkAsync(CancellationToken stoppingToken)
        {
            Interlocked.Increment(ref Ticks);
            return Task.CompletedTask;
        }
    }

    private sealed class Waiter : BackgroundService
    {
        public bool Stopped;

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            try
            {
                // Only cancellation ends this delay, so Stopped being true proves StopAsync
                // cancelled the token instead of abandoning the task.
                await Task.Delay(Timeout.Infinite, stoppingToken);
            }
            catch (OperationCanceledException)
            {
                Stopped = true;
            }
        }
    }

    [Fact]
    public async Task A_background_service_runs_until_stopped()
    {
        var service = new Waiter();

        await service.StartAsync(CancellationToken.None);
        // The task is still running after StartAsync returns, so StartAsync does not wait for
        // ExecuteAsync to finish.
        Assert.False(service.ExecutingTask!.IsCompleted);
        await service.StopAsync(CancellationToken.None);

        Assert.True(service.Stopped);
        Assert.True(service.ExecutingTask.IsCompleted);
    }

    [Fact]
    public async Task A_timer_service_ticks_each_period_and_stops()
    {
        using var service = new Ticker(TimeSpan.FromMilliseconds(20), immediately: true);

        await service.StartAsync(CancellationToken.None);
        await Task.Delay(300);
        await service.StopAsync(CancellationToken.None);
        // Read right after stopping and compared again after another 100 ms, which proves no tick
        // fires once StopAsync has returned.
        var ticks = service.Ticks;
        await Task.Delay(100);

        // About 300 / 20 = 15 periods plus the immediate first tick; the range from 3 to 20 leaves
        // room for scheduler delay.
        Assert.InRange(ticks, 3, 20);
        Assert.Equal(ticks, service.Ticks);
    }

    [Fact]
    public async Task A_periodic_timer_signals_and_answers_false_when_cancelled()
    {
        // The full name picks the library's PeriodicTimer rather than System.Threading's, and a
        // zero period is refused.
        Assert.Throws<ArgumentOutOfRangeException>(() => new ObleNia.Hosting.PeriodicTimer(TimeSpan.Zero));
        using var timer = new ObleNia.Hosting.PeriodicTimer(TimeSpan.FromMilliseconds(10));

        Assert.True(await timer.WaitForNextTickAsync());
        // A token that is already cancelled makes the wait answer false instead of throwing.
        Assert.False(await timer.WaitForNextTickAsync(new CancellationToken(canceled: true)));
    }
}
