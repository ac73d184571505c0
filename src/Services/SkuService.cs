/*
 * Maps SKU operations to REST calls on the shared client. Single-SKU calls address a SKU by its
 * escaped IV ID, optionally scoped by a branch query parameter. Create and get reduce a
 * SkuCreateResponse to its SkuResponse through RequireSku. Both update calls send the change,
 * discard the SkuUpdateResponse, then issue a second GET so the caller receives the SKU as
 * re-read. ListAllAsync pages through ListAsync lazily until the server reports no next page.
 */
using System.Web;
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Services;

internal sealed class SkuService : ISkuService
{
    private readonly BaseCalrezoClient _client;

    public SkuService(BaseCalrezoClient client)
    {
        _client = client;
    }

    public async Task<SkuResponse> CreateAsync(SkuRequest request, CancellationToken cancellationToken = default)
    {
        var httpRequest = _client.CreateRequest(HttpMethod.Post, "/api/v1/skus", request);
        var response = await _client.ExecuteRequestAsync<SkuCreateResponse>(httpRequest, cancellationToken);
        // The create endpoint answers with the same envelope type as the get endpoint, so
        // RequireSku produces the returned SkuResponse.
        return response.RequireSku();
    }

    public async Task DeleteAsync(string ivId, string? branchId = null, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(ivId))
        {
            throw new ArgumentException("IV ID cannot be null or empty", nameof(ivId));
        }

        var url = $"/api/v1/skus/iv/{Uri.EscapeDataString(ivId)}";
        // A null, empty or whitespace-only branch ID counts as absent, so no query string is
        // appended.
        if (!string.IsNullOrWhiteSpace(branchId))
        {
            url += $"?branch_iv_id={Uri.EscapeDataString(branchId)}";
        }

        var request = _client.CreateRequest(HttpMethod.Delete, url);
        await _client.ExecuteRequestAsync(request, cancellationToken);
    }

    /// <summary>
    /// Page and limit are always written; the other filters only when set. Booleans are lowercased
    /// because bool.ToString gives "True". For example, Page 2, Limit 50, Available true yields
    /// "?page=2&amp;limit=50&amp;available=true", with values URL-encoded by the collection's
    /// ToString.
    /// </summary>
    private static string BuildQueryString(SkuListRequest request)
    {
        var query = HttpUtility.ParseQueryString(string.Empty);
        query["page"] = request.Page.ToString();
        query["limit"] = request.Limit.ToString();

        if (!string.IsNullOrWhiteSpace(request.BranchId))
            query["branch_iv_id"] = request.BranchId;

        if (!string.IsNullOrWhiteSpace(request.ProductId))
            query["product_iv_id"] = request.ProductId;

        if (request.Available.HasValue)
            query["available"] = request.Available.Value.ToString().ToLower();

        if (request.LowStock.HasValue)
            query["low_stock"] = request.LowStock.Value.ToString().ToLower();

        var queryString = query.ToString();
        return string.IsNullOrEmpty(queryString) ? string.Empty : "?" + queryString;
    }

    public async Task<SkuResponse> GetByIvIdAsync(string ivId, string? branchId = null, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(ivId))
        {
            throw new ArgumentException("IV ID cannot be null or empty", nameof(ivId));
        }

        var url = $"/api/v1/skus/iv/{Uri.EscapeDataString(ivId)}";
        if (!string.IsNullOrWhiteSpace(branchId))
        {
            url += $"?branch_iv_id={Uri.EscapeDataString(branchId)}";
        }

        var request = _client.CreateRequest(HttpMethod.Get, url);
        var response = await _client.ExecuteRequestAsync<SkuCreateResponse>(request, cancellationToken);
        return response.RequireSku();
    }

    public async Task<SkuListResponse> ListAsync(SkuListRequest request, CancellationToken cancellationToken = default)
    {
        var queryString = BuildQueryString(request);
        var httpRequest = _client.CreateRequest(HttpMethod.Get, $"/api/v1/skus{queryString}");

        return await _client.ExecuteRequestAsync<SkuListResponse>(httpRequest, cancellationToken);
    }

    /// <summary>
    /// A null request uses a default SkuListRequest, and paging starts at its Page. Each page's
    /// items are yielded before the next page is requested, and the loop stops only when HasNext is
    /// false, so an empty page with HasNext true still advances. The token reaches each ListAsync
    /// call, including one supplied through WithCancellation.
    /// </summary>
    public async IAsyncEnumerable<SkuResponse> ListAllAsync(SkuListRequest? request = null, [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        request ??= new SkuListRequest();
        var page = request.Page;

        while (true)
        {
            // The with-expression copies the record, so the caller's request keeps its original
            // Page.
            var pageRequest = request with { Page = page };
            var response = await ListAsync(pageRequest, cancellationToken);

            foreach (var item in response.Data)
            {
                yield return item;
            }

            if (!response.HasNext)
            {
                break;
            }

            page++;
        }
    }

    public async Task<SkuResponse> UpdateAsync(string ivId, SkuRequest request, string? branchId = null, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(ivId))
        {
            throw new ArgumentException("IV ID cannot be null or empty", nameof(ivId));
        }

        var url = $"/api/v1/skus/iv/{Uri.EscapeDataString(ivId)}";
        if (!string.IsNullOrWhiteSpace(branchId))
        {
            url += $"?branch_iv_id={Uri.EscapeDataString(branchId)}";
        }

        var httpRequest = _client.CreateRequest(HttpMethod.Put, url, request);
        // The update response is read and then dropped.
        await _client.ExecuteRequestAsync<SkuUpdateResponse>(httpRequest, cancellationToken);

        // The re-read uses the same branch ID so the result matches the scope just updated. If
        // this second call fails, the update has already been applied.
        return await GetByIvIdAsync(ivId, branchId, cancellationToken);
    }

    public async Task<SkuResponse> UpdateStockAsync(string ivId, SkuStockUpdateRequest request, string? branchId = null, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(ivId))
        {
            throw new ArgumentException("IV ID cannot be null or empty", nameof(ivId));
        }

        var url = $"/api/v1/skus/iv/{Uri.EscapeDataString(ivId)}/stock";
        if (!string.IsNullOrWhiteSpace(branchId))
        {
            url += $"?branch_iv_id={Uri.EscapeDataString(branchId)}";
        }

        var httpRequest = _client.CreateRequest(HttpMethod.Patch, url, request);
        // As with UpdateAsync, the stock response is discarded and the SKU is fetched again with
        // the same branch scope.
        await _client.ExecuteRequestAsync<SkuUpdateResponse>(httpRequest, cancellationToken);

        return await GetByIvIdAsync(ivId, branchId, cancellationToken);
    }
}
