/*
 * Declares async offer operations keyed by a string id: create, read, full update, status-only
 * update, delete, optionally filtered listing and bulk upsert.
 */
using ObleNia.Models;

namespace ObleNia.Services;

public interface IOfferService
{
    Task<OfferCreateResponse> CreateAsync(OfferRequest request, CancellationToken cancellationToken = default);
    Task<OfferResponse> GetByIdAsync(string id, CancellationToken cancellationToken = default);
    Task<OfferUpdateResponse> UpdateAsync(string id, OfferRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns the same response type as UpdateAsync but takes only an OfferStatusUpdate instead of
    /// a whole OfferRequest.
    /// </summary>
    Task<OfferUpdateResponse> UpdateStatusAsync(string id, OfferStatusUpdate update, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns a plain Task, so a successful delete carries no payload back to the caller.
    /// </summary>
    Task DeleteAsync(string id, CancellationToken cancellationToken = default);
    Task<OfferListResponse> ListAsync(OfferListQuery? query = null, CancellationToken cancellationToken = default);
    Task<OfferBulkResponse> BulkUpsertAsync(OfferBulkRequest request, CancellationToken cancellationToken = default);
}
