/*
 * Pairs a batch operation type with the delegate that runs it, which takes a cancellation token
 * and yields its result as an object.
 */
using System;

namespace ObleNia.Models;

internal sealed class BatchOperation
{
    internal BatchOperation(BatchOperationType type, Func<System.Threading.CancellationToken, System.Threading.Tasks.Task<object>> executor)
    {
        Type = type;
        // A null executor is rejected here, so the delegate is never null once the operation
        // exists.
        Executor = executor ?? throw new ArgumentNullException(nameof(executor));
    }

    public BatchOperationType Type { get; }
    public Func<System.Threading.CancellationToken, System.Threading.Tasks.Task<object>> Executor { get; }
}
