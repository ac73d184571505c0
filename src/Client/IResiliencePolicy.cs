namespace ObleNia.Client;

/// <summary>
/// Runs an operation under a resilience policy described by its context.
/// </summary>
internal interface IResiliencePolicy
{
    Task<T> ExecuteAsync<T>(
        Func<CancellationToken, Task<T>> operation,
        CancellationToken cancellationToken,
        ResilienceContext context);
}
