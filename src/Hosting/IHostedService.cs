namespace ObleNia.Hosting;

/// <summary>
/// A service that is started and stopped with its host.
/// </summary>
public interface IHostedService
{
    Task StartAsync(CancellationToken cancellationToken);

    Task StopAsync(CancellationToken cancellationToken);
}
