/*
 * Fluent builder that deletes one SKU by its identifier through the SKU service, optionally
 * limited to a branch.
 */
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Builder for deleting a SKU (Stock Keeping Unit).
/// </summary>
public sealed class SkuDeleteBuilder : BuilderBase<SkuDeleteBuilder, bool>
{
	private readonly string? _branchId;
	private readonly string _ivId;
	private readonly ISkuService _service;

internal SkuDeleteBuilder(
		string ivId,
		string? branchId,
		ISkuService service,
		ErrorHandler errorHandler,
		ICalrezoLogger? logger)
		: base(errorHandler, logger)
	{
		// A blank identifier fails here at construction, before any service call, while a null
		// branch is passed on unchanged.
		ArgumentException.ThrowIfNullOrWhiteSpace(ivId);
		_ivId = ivId;
		_branchId = branchId;
		_service = service ?? throw new ArgumentNullException(nameof(service));
	}

	protected override async Task<bool> ExecuteInternalAsync(CancellationToken cancellationToken)
	{
		// True is returned only when the awaited delete finishes without throwing.
		await _service.DeleteAsync(_ivId, _branchId, cancellationToken);
		return true; // Successfully deleted
	}
}
