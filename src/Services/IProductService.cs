/*
 * Declares async product operations keyed by ivId, with single-page listing and an async stream
 * over listed products.
 */
using ObleNia.Models;

namespace ObleNia.Services;

public interface IProductService
{
    Task<ProductResponse> CreateAsync(ProductRequest request, CancellationToken cancellationToken = default);
    Task<ProductResponse> GetByIvIdAsync(string ivId, CancellationToken cancellationToken = default);
    Task<ProductResponse> UpdateAsync(string ivId, ProductRequest request, CancellationToken cancellationToken = default);
    Task DeleteAsync(string ivId, CancellationToken cancellationToken = default);
    Task<ProductListResponse> ListAsync(ProductListRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns IAsyncEnumerable, so results are read with await foreach; unlike ListAsync, the
    /// request may be left null.
    /// </summary>
    IAsyncEnumerable<ProductResponse> ListAllAsync(
        ProductListRequest? request = null,
        CancellationToken cancellationToken = default);
}
