using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Main SKU operations builder that provides access to all SKU operations
/// </summary>
public sealed class SkuBuilder
{
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger? _logger;
    private readonly ISkuService _service;

    internal SkuBuilder(ISkuService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
    {
        _service = service;
        _errorHandler = errorHandler;
        _logger = logger;
    }

    /// <summary>
    /// Create a new SKU
    /// </summary>
    /// <returns>A specialized builder for SKU creation</returns>
    public SkuCreateBuilder Create()
    {
        // Each call returns a new builder, so separate operations share no state.
        return new SkuCreateBuilder(_service, _errorHandler, _logger);
    }

    /// <summary>
    /// Update an existing SKU
    /// </summary>
    /// <param name="ivId">The SKU ID</param>
    /// <param name="branchId">Optional branch ID (will be inferred from context if not provided)</param>
    /// <returns>A specialized builder for SKU updates</returns>
    public SkuUpdateBuilder Update(string ivId, string? branchId = null)
    {
        // Unlike UpdateStock and Delete, Update does not check the ID here.
        return new SkuUpdateBuilder(ivId, branchId, _service, _errorHandler, _logger);
    }

    /// <summary>
    /// Update SKU stock with fluent syntax
    /// </summary>
    /// <param name="ivId">The SKU ID</param>
    /// <param name="branchId">The branch ID</param>
    /// <returns>A specialized builder for stock updates</returns>
    public SkuStockBuilder UpdateStock(string ivId, string branchId)
    {
        // A blank ID throws ArgumentNullException rather than ArgumentException, so callers
        // catching by type should expect that. The branch ID is not checked here.
        if (string.IsNullOrWhiteSpace(ivId))
        {
            throw new ArgumentNullException(nameof(ivId), "SKU ID is required");
        }

        return new SkuStockBuilder(ivId, branchId, _service, _errorHandler, _logger);
    }

    /// <summary>
    /// Query SKUs with filtering and pagination
    /// </summary>
    /// <returns>A specialized builder for SKU queries</returns>
    public SkuQueryBuilder Query()
    {
        return new SkuQueryBuilder(_service, _errorHandler, _logger);
    }

    /// <summary>
    /// Delete an existing SKU
    /// </summary>
    /// <param name="ivId">The SKU ID</param>
    /// <param name="branchId">Optional branch ID (will be inferred from context if not provided)</param>
    /// <returns>A specialized builder for SKU deletion</returns>
    public SkuDeleteBuilder Delete(string ivId, string? branchId = null)
    {
        if (string.IsNullOrWhiteSpace(ivId))
        {
            throw new ArgumentNullException(nameof(ivId), "SKU ID is required");
        }

        return new SkuDeleteBuilder(ivId, branchId, _service, _errorHandler, _logger);
    }
}
