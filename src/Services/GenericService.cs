/*
 * Wraps the generic-medicine endpoints under /api/v1/generics. Each method builds its request with
 * the shared client's CreateRequest and sends it with the same client's ExecuteRequestAsync.
 * Lookup, update and delete name a generic by its code, escaped into the path, while listing pages
 * through page and limit query values. Create builds its result from the write response plus the
 * request it sent. Update sends a PUT and then a separate GET by the same code, so its result
 * comes from a second round trip.
 */
namespace ObleNia.Services;

using ObleNia.Client;
using ObleNia.Models;

/// <summary>
/// Implements IGenericService for managing generic medicines
/// </summary>
internal sealed class GenericService : IGenericService
{
    private readonly BaseCalrezoClient _client;

    /// <summary>
    /// Initializes a new instance of GenericService
    /// </summary>
    /// <param name="client">HTTP client for API requests</param>
    public GenericService(BaseCalrezoClient client)
    {
        _client = client;
    }

    /// <inheritdoc />
    public async Task<GenericListResponse> ListAsync(
        int page = 1,
        int limit = 50,
        CancellationToken cancellationToken = default)
    {
        // page and limit go into the query string exactly as passed, with no range check here; the
        // defaults produce page=1&limit=50.
        var request = _client.CreateRequest(
            HttpMethod.Get,
            $"/api/v1/generics?page={page}&limit={limit}");

        return await _client.ExecuteRequestAsync<GenericListResponse>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<GenericResponse> GetByCodeAsync(
        string genericCode,
        CancellationToken cancellationToken = default)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(genericCode);
        
        // Escaping keeps a code that has reserved characters inside one path segment; for example,
        // "A/B" becomes "A%2FB" instead of adding a segment.
        var request = _client.CreateRequest(
            HttpMethod.Get,
            $"/api/v1/generics/code/{Uri.EscapeDataString(genericCode)}");

        return await _client.ExecuteRequestAsync<GenericResponse>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<GenericResponse> CreateAsync(
        GenericRequest request,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(request);
        
        var httpRequest = _client.CreateRequest(
            HttpMethod.Post,
            "/api/v1/generics",
            request);

        // Id falls back to the request's GenericCode when the response has no Data or no Id.
        // NameEn and NameAr are copied from the request, not read back from the server.
        var response = await _client.ExecuteRequestAsync<CatalogWriteResponse>(httpRequest, cancellationToken);
        return new GenericResponse
        {
            Id = response.Data?.Id ?? request.GenericCode,
            GenericCode = response.Data?.GenericCode ?? request.GenericCode,
            NameEn = request.NameEn,
            NameAr = request.NameAr
        };
    }

    /// <inheritdoc />
    public async Task<GenericResponse> UpdateAsync(
        string genericCode,
        GenericRequest request,
        CancellationToken cancellationToken = default)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(genericCode);
        
        var httpRequest = _client.CreateRequest(
            HttpMethod.Put,
            $"/api/v1/generics/code/{Uri.EscapeDataString(genericCode)}",
            request);

        // The PUT's result is discarded and the GET below supplies the returned state, so an
        // update costs two requests; if that GET fails, the update has already been sent.
        await _client.ExecuteRequestAsync(httpRequest, cancellationToken);
        return await GetByCodeAsync(genericCode, cancellationToken);
    }

    /// <inheritdoc />
    public async Task DeleteAsync(
        string genericCode,
        CancellationToken cancellationToken = default)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(genericCode);
        
        var request = _client.CreateRequest(
            HttpMethod.Delete,
            $"/api/v1/generics/code/{Uri.EscapeDataString(genericCode)}");

        await _client.ExecuteRequestAsync(request, cancellationToken);
    }
}
