using ObleNia.Models;

namespace ObleNia.Services;

/// <summary>
/// Provides category management operations.
/// </summary>
public interface ICategoryService
{
    /// <summary>
    /// Gets a list of categories with pagination.
    /// </summary>
    /// <param name="page">The page number (default: 1).</param>
    /// <param name="limit">The page size (default: 50).</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A list of categories.</returns>
    Task<CategoryListResponse> ListAsync(int page = 1, int limit = 50, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a category by its code.
    /// </summary>
    /// <param name="code">The category code.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The category if found.</returns>
    Task<CategoryResponse?> GetByCodeAsync(string code, CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a new category.
    /// </summary>
    /// <param name="request">The category creation request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The created category.</returns>
    Task<CategoryResponse> CreateAsync(CategoryRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an existing category.
    /// </summary>
    /// <param name="code">The category code.</param>
    /// <param name="request">The category update request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The updated category.</returns>
    Task<CategoryResponse> UpdateAsync(string code, CategoryRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes a category.
    /// </summary>
    /// <param name="code">The category code.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>An asynchronous task.</returns>
    Task DeleteAsync(string code, CancellationToken cancellationToken = default);
}
