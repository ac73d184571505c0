using System.Threading;
using System.Threading.Tasks;
using ObleNia.Models;

namespace ObleNia.Services
{
    /// <summary>
    /// Service for managing orders, including order lifecycle, status updates, and order operations can be
    /// performed.
    /// </summary>
    public interface IOrderService
    {
        /// <summary>
        /// Create a new order
        /// </summary>
        Task<OrderCreateResponse> CreateAsync(OrderRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get order by ID
        /// </summary>
        Task<OrderResponse> GetByIdAsync(string id, CancellationToken cancellationToken = default);

        /// <summary>
        /// Update an order
        /// </summary>
        Task<OrderUpdateResponse> UpdateAsync(string id, OrderRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Update order status
        /// </summary>
        Task<OrderUpdateResponse> UpdateStatusAsync(string id, OrderStatusUpdate update, CancellationToken cancellationToken = default);

        /// <summary>
        /// Delete an order
        /// </summary>
        Task DeleteAsync(string id, CancellationToken cancellationToken = default);

        /// <summary>
        /// List orders with pagination and filters
        /// </summary>
        Task<OrderListResponse> ListAsync(OrderListRequest? request = null, CancellationToken cancellationToken = default);

        // Default interface members: existing implementers (e.g. test mocks) are unaffected.

        /// <summary>
        /// Get one order in the canonical shape (mirror or legacy fallback).
        /// </summary>
        public Task<CanonicalOrder> GetCanonicalAsync(string id, bool includeRaw = false, CancellationToken cancellationToken = default)
            => throw new System.NotSupportedException("GetCanonicalAsync is not implemented by this IOrderService");

        /// <summary>
        /// List orders in the canonical shape (mirror or legacy fallback).
        /// </summary>
        public Task<CanonicalOrderList> ListCanonicalAsync(OrderListRequest? request = null, bool includeRaw = false, CancellationToken cancellationToken = default)
            => throw new System.NotSupportedException("ListCanonicalAsync is not implemented by this IOrderService");

        /// <summary>
        /// Cursor-paginated normalized change events (no tokens consumed). Pass
        /// OrderChangesRequest.Snapshot = true for a fresh-sync dump:
        /// page "from-snapshot" cursors until HasMore is false, then resume
        /// incrementally from the last event's own cursor.
        /// </summary>
        public Task<OrderChangesPage> GetChangesAsync(OrderChangesRequest? request = null, CancellationToken cancellationToken = default)
            => throw new System.NotSupportedException("GetChangesAsync is not implemented by this IOrderService");

        /// <summary>
        /// Tail the change log over Server-Sent Events (long-lived). Pass null to
        /// start from the tail, or "from-snapshot" for a full dump.
        /// </summary>
        public System.Collections.Generic.IAsyncEnumerable<OrderEvent> StreamChangesAsync(
            string? cursor = null, int waitSeconds = 25, string? include = null, CancellationToken cancellationToken = default)
            => throw new System.NotSupportedException("StreamChangesAsync is not implemented by this IOrderService");
    }
}
