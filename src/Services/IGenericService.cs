using ObleNia.Models;

namespace ObleNia.Services;

/// <summary>
/// Provides generic entity management operations.
/// </summary>
public interface IGenericService
{
    /// <summary>
    /// Gets a list of generics with pagination.
    /// </summary>
    /// <param name="page">The page number (default: 1).</param>
    /// <param name="limit">The page size (default: 50).</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A list of generics.</returns>
    Task<GenericListResponse> ListAsync(int page = 1, int limit = 50, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a generic by its generic code.
    /// </summary>
    /// <param name="genericCode">The generic code.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The generic if found.</returns>
    Task<GenericResponse?> GetByCodeAsync(string genericCode, CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a new generic.
    /// </summary>
    /// <param name="request">The generic creation request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The created generic.</returns>
    Task<GenericResponse> CreateAsync(GenericRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an existing generic.
    /// </summary>
    /// <param name="genericCode">The generic code.</param>
    /// <param name="request">The generic update request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The updated generic.</returns>
    Task<GenericResponse> UpdateAsync(string genericCode, GenericRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes a generic.
    /// </summary>
    /// <param name="genericCode">The generic code.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    Task DeleteAsync(string genericCode, CancellationToken cancellationToken = default);
}
