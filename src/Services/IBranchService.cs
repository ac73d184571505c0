using ObleNia.Models;

namespace ObleNia.Services;

/// <summary>
/// Provides branch management operations.
/// </summary>
public interface IBranchService
{
    /// <summary>
    /// Creates a new branch.
    /// </summary>
    /// <param name="request">The request containing branch creation details.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The created branch response.</returns>
    Task<BranchResponse> CreateAsync(BranchRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a new branch with images.
    /// </summary>
    /// <param name="request">The request containing branch creation details and images.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The created branch response.</returns>
    Task<BranchResponse> CreateWithImagesAsync(BranchMultipartRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a branch by its Calrezo IV ID.
    /// </summary>
    /// <param name="ivId">The Calrezo branch identifier.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The branch if found.</returns>
    Task<BranchResponse?> GetByIvIdAsync(string ivId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an existing branch.
    /// </summary>
    /// <param name="ivId">The Calrezo branch identifier.</param>
    /// <param name="request">The request containing updated branch details.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The updated branch response.</returns>
    Task<BranchResponse> UpdateAsync(string ivId, BranchRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an existing branch with images.
    /// </summary>
    /// <param name="ivId">The Calrezo branch identifier.</param>
    /// <param name="request">The request containing updated branch details and images.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The updated branch response.</returns>
    Task<BranchResponse> UpdateWithImagesAsync(string ivId, BranchMultipartRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes a branch.
    /// </summary>
    /// <param name="ivId">The Calrezo branch identifier.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    Task DeleteAsync(string ivId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Lists branches with pagination.
    /// </summary>
    /// <param name="request">The request containing pagination parameters.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A list of branch responses.</returns>
    Task<BranchListResponse> ListAsync(BranchListRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Enumerates all branches with pagination.
    /// </summary>
    /// <param name="request">The request containing pagination parameters.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>An async enumerable of branch responses.</returns>
    IAsyncEnumerable<BranchResponse> ListAllAsync(BranchListRequest? request = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// Finds branches near a geographic location.
    /// </summary>
    /// <param name="lat">The latitude coordinate.</param>
    /// <param name="lon">The longitude coordinate.</param>
    /// <param name="radiusKm">The search radius in kilometers (default 10).</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A list of nearby branch responses.</returns>
    Task<List<BranchResponse>> FindNearbyAsync(
        double lat,
        double lon,
        double radiusKm = 10,
        CancellationToken cancellationToken = default);
}
