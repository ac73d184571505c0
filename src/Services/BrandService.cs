/*
 * Wraps the brand endpoints of a remote HTTP API, building and sending every request through one
 * injected client. Reads return the deserialized body. Create assembles its result from a small
 * write envelope plus the caller's input, update sends a PUT and then a GET by the same code, and
 * delete returns nothing. The write envelope types at the end are also used by the category
 * service.
 */
using ObleNia.Client;
using ObleNia.Models;

namespace ObleNia.Services;

internal sealed class BrandService : IBrandService
{
    /// <summary>
    /// Every method builds its request with CreateRequest and sends it with ExecuteRequestAsync on
    /// this client, and the service keeps no other state.
    /// </summary>
    private readonly BaseCalrezoClient _client;

    public BrandService(BaseCalrezoClient client)
    {
        _client = client;
    }

    public async Task<BrandListResponse?> ListAsync(int page = 1, int limit = 50,
        CancellationToken cancellationToken = default)
    {
        // Page and limit go into the query unchecked, so the defaults give
        // /api/v1/brands?page=1&limit=50.
        var req = _client.CreateRequest(HttpMethod.Get, $"/api/v1/brands?page={page}&limit={limit}");
        return await _client.ExecuteRequestAsync<BrandListResponse>(req, cancellationToken);
    }

    public async Task<BrandResponse?> GetByCodeAsync(string brandCode, CancellationToken cancellationToken = default)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(brandCode);
        // Escaping keeps the code as one path segment: a code of a/b is sent as a%2Fb.
        var req = _client.CreateRequest(HttpMethod.Get, $"/api/v1/brands/code/{Uri.EscapeDataString(brandCode)}");
        return await _client.ExecuteRequestAsync<BrandResponse>(req, cancellationToken);
    }

    public async Task<BrandResponse?> CreateAsync(BrandRequest request, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(request);
        var req = _client.CreateRequest(HttpMethod.Post, "/api/v1/brands", request);

        // CalreZo returns only { data: { id, brandCode, code, genericCode } } — no content fields.
        // Build a usable response from the echoed Id + the rest of what the caller supplied.
        var envelope = await _client.ExecuteRequestAsync<CatalogWriteResponse>(req, cancellationToken);
        // If the envelope has no Data, or Data lacks Id or BrandCode, the caller's BrandCode fills
        // that field, so Id can be the brand code rather than an id from the server.
        return new BrandResponse
        {
            Id = envelope.Data?.Id ?? request.BrandCode,
            BrandCode = envelope.Data?.BrandCode ?? request.BrandCode,
            NameEn = request.NameEn,
            NameAr = request.NameAr,
            Image = request.Image,
            Products = request.Products
        };
    }

    public async Task<BrandResponse?> UpdateAsync(string brandCode, BrandRequest request,
        CancellationToken cancellationToken = default)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(brandCode);
        var req = _client.CreateRequest(
            HttpMethod.Put,
            $"/api/v1/brands/code/{Uri.EscapeDataString(brandCode)}",
            request);
        // This call does not read the PUT's response body, and the GET below uses the code from
        // the path, not request.BrandCode.
        await _client.ExecuteRequestAsync(req, cancellationToken);
        // Re-fetch so the caller gets a fully populated DTO
        return await GetByCodeAsync(brandCode, cancellationToken);
    }

    public async Task DeleteAsync(string brandCode, CancellationToken cancellationToken = default)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(brandCode);
        var req = _client.CreateRequest(HttpMethod.Delete,
            $"/api/v1/brands/code/{Uri.EscapeDataString(brandCode)}");
        await _client.ExecuteRequestAsync(req, cancellationToken);
    }
}

/// <summary>
///     Internal envelope for Brand/Category write responses.
/// </summary>
internal sealed class CatalogWriteResponse
{
    public bool Success { get; init; }
    public string? Message { get; init; }
    /// <summary>
    /// CreateAsync in both services reads only this part, and when it is null their results fall
    /// back to the codes in the request.
    /// </summary>
    public CatalogWriteData? Data { get; init; }
}

internal sealed class CatalogWriteData
{
    public string? Id { get; init; }
    public string? BrandCode { get; init; }
    public string? Code { get; init; }
    public string? GenericCode { get; init; }
}
