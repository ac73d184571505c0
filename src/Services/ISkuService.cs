/*
 * Declares the asynchronous contract for creating, reading, updating, deleting, stock-adjusting
 * and listing SKU records addressed by an ivId, with an optional branchId on each single-record
 * call after creation.
 */
using ObleNia.Models;

namespace ObleNia.Services;

public interface ISkuService
{
    Task<SkuResponse> CreateAsync(SkuRequest request, CancellationToken cancellationToken = default);
    Task<SkuResponse> GetByIvIdAsync(string ivId, string? branchId = null, CancellationToken cancellationToken = default);
    Task<SkuResponse> UpdateAsync(string ivId, SkuRequest request, string? branchId = null, CancellationToken cancellationToken = default);
    Task DeleteAsync(string ivId, string? branchId = null, CancellationToken cancellationToken = default);
    Task<SkuResponse> UpdateStockAsync(string ivId, SkuStockUpdateRequest request, string? branchId = null, CancellationToken cancellationToken = default);
    Task<SkuListResponse> ListAsync(SkuListRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike ListAsync, returns an async stream consumed with await foreach, and its request may
    /// be null.
    /// </summary>
    IAsyncEnumerable<SkuResponse> ListAllAsync(SkuListRequest? request = null, CancellationToken cancellationToken = default);
}
