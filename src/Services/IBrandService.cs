using ObleNia.Models;

namespace ObleNia.Services;

/// <summary>
/// Provides brand management operations.
/// </summary>
public interface IBrandService
{
    /// <summary>
    /// Gets a list of brands with pagination.
    /// </summary>
    /// <param name="page">The page number (default: 1).</param>
    /// <param name="limit">The page size (default: 50).</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A list of brands.</returns>
    Task<BrandListResponse> ListAsync(int page = 1, int limit = 50, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a brand by its brand code.
    /// </summary>
    /// <param name="brandCode">The brand code.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The brand if found.</returns>
    Task<BrandResponse?> GetByCodeAsync(string brandCode, CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a new brand.
    /// </summary>
    /// <param name="request">The brand creation request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The created brand.</returns>
    Task<BrandResponse> CreateAsync(BrandRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an existing brand.
    /// </summary>
    /// <param name="brandCode">The brand code.</param>
    /// <param name="request">The brand update request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The updated brand.</returns>
    Task<BrandResponse> UpdateAsync(string brandCode, BrandRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes a brand.
    /// </summary>
    /// <param name="brandCode">The brand code.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>An asynchronous task.</returns>
    Task DeleteAsync(string brandCode, CancellationToken cancellationToken = default);
}
