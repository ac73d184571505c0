/*
 * Deletes one product by id through IProductService and returns true once the service call
 * completes without throwing. Failures surface as exceptions from the service, never as false.
 */
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Builder for deleting products.
/// </summary>
public sealed class ProductDeleteBuilder : BuilderBase<ProductDeleteBuilder, bool>
{
    private readonly string _ivId;
    private readonly IProductService _service;

    internal ProductDeleteBuilder(string ivId, IProductService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        // A null or whitespace id throws at construction.
        ArgumentException.ThrowIfNullOrWhiteSpace(ivId);
        _ivId = ivId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    protected override async Task<bool> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        await _service.DeleteAsync(_ivId, cancellationToken);
        return true;
    }
}
