namespace ObleNia.Client;

/// <summary>
/// .NET 8 compatible ReadAsStringAsync with cancellation support.
/// </summary>
internal static class ResponseContent
{
    internal static async Task<string> ReadAsync(HttpContent content, CancellationToken cancellationToken)
    {
        // Throwing here avoids starting a read for a token that is already cancelled.
        cancellationToken.ThrowIfCancellationRequested();

        var readTask = content.ReadAsStringAsync();

        // If the read task completes synchronously or cancellation isn't possible, use the simple path
        if (readTask.IsCompleted || !cancellationToken.CanBeCanceled)
        {
            return await readTask.ConfigureAwait(false);
        }

        // Continuations run asynchronously so the cancellation callback, which completes this
        // source, never resumes the awaiting read on the thread that called Cancel.
        var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        var registration = cancellationToken.Register(static state => ((TaskCompletionSource<bool>)state!).TrySetResult(true), tcs);
        try
        {
            var completed = await Task.WhenAny(readTask, tcs.Task).ConfigureAwait(false);
            if (completed != readTask)
            {
                // Attach a continuation to prevent TaskScheduler.UnobservedTaskException,
                // then dispose the content to release the HTTP connection.
                content.Dispose();
                readTask.ContinueWith(
                    static task => _ = task.Exception,
                    CancellationToken.None,
                    TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.NotOnRanToCompletion,
                    TaskScheduler.Default);
                cancellationToken.ThrowIfCancellationRequested();
            }

            return await readTask.ConfigureAwait(false);
        }
        finally
        {
            // Unregisters the callback on every path, including when the read finishes first and
            // the token is cancelled later.
            registration.Dispose();
        }
    }
}
