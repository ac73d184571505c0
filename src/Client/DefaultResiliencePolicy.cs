namespace ObleNia.Client;

/// <summary>
/// Default implementation that simply executes the operation without additional resilience.
/// </summary>
internal sealed class DefaultResiliencePolicy : IResiliencePolicy
{
    /// <inheritdoc />
    public async Task<T> ExecuteAsync<T>(
        Func<CancellationToken, Task<T>> operation,
        CancellationToken cancellationToken,
        ResilienceContext context)
    {
        // Passes the token straight through and ignores context, so Timeout and MaxRetries have no
        // effect under this policy.
        return await operation(cancellationToken);
    }
}
