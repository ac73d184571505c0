/*
 * Does the same for categories as the brand service: list, get, create, update and delete calls
 * against the category endpoints through one injected client. Create returns a result built from
 * the shared write envelope and the caller's request, and update sends a PUT and then a GET for
 * the same code.
 */
using ObleNia.Client;
using ObleNia.Models;

namespace ObleNia.Services;

internal sealed class CategoryService : ICategoryService
{
    private readonly BaseCalrezoClient _client;

    public CategoryService(BaseCalrezoClient client)
    {
        _client = client;
    }

    public async Task<CategoryListResponse?> ListAsync(int page = 1, int limit = 50,
        CancellationToken cancellationToken = default)
    {
        // With the defaults the request path is /api/v1/categories?page=1&limit=50, and neither
        // value is range-checked here.
        var req = _client.CreateRequest(HttpMethod.Get, $"/api/v1/categories?page={page}&limit={limit}");
        return await _client.ExecuteRequestAsync<CategoryListResponse>(req, cancellationToken);
    }

    public async Task<CategoryResponse?> GetByCodeAsync(string code, CancellationToken cancellationToken = default)
    {
        // A null, empty or whitespace-only code throws before any request is built or sent, with
        // ArgumentNullException for null and ArgumentException otherwise.
        ArgumentException.ThrowIfNullOrWhiteSpace(code);
        var req = _client.CreateRequest(HttpMethod.Get, $"/api/v1/categories/code/{Uri.EscapeDataString(code)}");
        return await _client.ExecuteRequestAsync<CategoryResponse>(req, cancellationToken);
    }

    public async Task<CategoryResponse?> CreateAsync(CategoryRequest request, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(request);
        var req = _client.CreateRequest(HttpMethod.Post, "/api/v1/categories", request);

        // CalreZo returns only { data: { id, code, genericCode } } — no content fields.
        // Build a usable response from the echoed Id + the rest of what the caller supplied.
        var envelope = await _client.ExecuteRequestAsync<CatalogWriteResponse>(req, cancellationToken);
        // Unlike the brand version, only Id and Code are taken from the envelope, and a missing
        // Data, Id or Code falls back to request.Code.
        return new CategoryResponse
        {
            Id = envelope.Data?.Id ?? request.Code,
            Code = envelope.Data?.Code ?? request.Code,
            NameEn = request.NameEn,
            NameAr = request.NameAr
        };
    }

    public async Task<CategoryResponse?> UpdateAsync(string code, CategoryRequest request,
        CancellationToken cancellationToken = default)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(code);
        var req = _client.CreateRequest(
            HttpMethod.Put,
            $"/api/v1/categories/code/{Uri.EscapeDataString(code)}",
            request);
        // The PUT's response body is not read, so the returned DTO comes only from the GET by the
        // path code.
        await _client.ExecuteRequestAsync(req, cancellationToken);
        // Re-fetch so the caller gets a fully populated DTO
        return await GetByCodeAsync(code, cancellationToken);
    }

    public async Task DeleteAsync(string code, CancellationToken cancellationToken = default)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(code);
        var req = _client.CreateRequest(HttpMethod.Delete,
            $"/api/v1/categories/code/{Uri.EscapeDataString(code)}");
        await _client.ExecuteRequestAsync(req, cancellationToken);
    }
}
