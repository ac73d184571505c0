/*
 * Returns a token source that cancels itself after timeoutSeconds and is linked to the caller's
 * token when that token can be cancelled. The caller owns the source and disposes it.
 */
namespace ObleNia.Client;

internal static class RequestDeadline
{
	internal static CancellationTokenSource Start(int timeoutSeconds, CancellationToken caller)
	{
		var deadline = caller.CanBeCanceled
			? CancellationTokenSource.CreateLinkedTokenSource(caller)
			: new CancellationTokenSource();
		deadline.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
		return deadline;
	}
}
