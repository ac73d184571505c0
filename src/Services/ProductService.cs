/*
 * Wraps a product REST API behind async methods, each of which builds an HTTP request through the
 * shared client and lets the client execute it and deserialize the reply. Create and update send
 * their write first, then make a second GET by IV ID, so callers always receive the product as the
 * server returns it. Listing is paged; the streaming variant keeps requesting successive pages and
 * yields products one at a time until the server reports no more.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Web;
using ObleNia.Client;
using ObleNia.Models;

namespace ObleNia.Services;

/// <summary>
/// Service for managing products
/// </summary>
internal sealed class ProductService: IProductService
{
    /// <summary>
    /// Shared client that builds every request and performs every round trip; this class keeps no
    /// other state.
    /// </summary>
    private readonly BaseCalrezoClient client;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductService"/> class.
    /// </summary>
    /// <param name="client">The base client for making API requests</param>
    public ProductService(BaseCalrezoClient client)
    {
        this.client = client;
    }

    /// <inheritdoc />
    public async Task<ProductResponse?> CreateAsync(ProductRequest request, CancellationToken cancellationToken = default)
    {
        // The create reply is used only for the new IV ID, which then drives a follow-up GET, so
        // one call costs two requests.
        var httpRequest = this.client.CreateRequest(HttpMethod.Post, "/api/v1/products", request);
        var result = await this.client.ExecuteRequestAsync<ProductCreateResponse>(httpRequest, cancellationToken);
        return await GetByIvIdAsync(result!.Data.IvId, cancellationToken);
    }
    /// <inheritdoc />
    public async Task<ProductResponse?> GetByIvIdAsync(string ivId, CancellationToken cancellationToken = default)
    {
        // A null, empty or whitespace ID is rejected before any request is sent; update and delete
        // apply the same check.
        if (string.IsNullOrWhiteSpace(ivId))
            throw new ArgumentException("IV ID cannot be null or empty", nameof(ivId));

        // Escaping keeps an ID with characters such as "/" or "?" inside one path segment, e.g.
        // "a/b" becomes "a%2Fb".
        var httpRequest = this.client.CreateRequest(HttpMethod.Get, $"/api/v1/products/iv/{Uri.EscapeDataString(ivId)}");
        var result = await this.client.ExecuteRequestAsync<ProductResponse>(httpRequest, cancellationToken);
        return result;
    }
    /// <inheritdoc />
    public async Task<ProductResponse?> UpdateAsync(string ivId, ProductRequest request, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(ivId))
            throw new ArgumentException("IV ID cannot be null or empty", nameof(ivId));

        var httpRequest = this.client.CreateRequest(HttpMethod.Put, $"/api/v1/products/iv/{Uri.EscapeDataString(ivId)}", request);
        // The update reply is discarded; the returned product comes from the GET that follows.
        await this.client.ExecuteRequestAsync<ProductUpdateResponse>(httpRequest, cancellationToken);
        return await GetByIvIdAsync(ivId, cancellationToken);
    }
    /// <inheritdoc />
    public async Task DeleteAsync(string ivId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(ivId))
            throw new ArgumentException("IV ID cannot be null or empty", nameof(ivId));

        var httpRequest = this.client.CreateRequest(HttpMethod.Delete, $"/api/v1/products/iv/{Uri.EscapeDataString(ivId)}");
        await this.client.ExecuteRequestAsync(httpRequest, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<ProductListResponse?> ListAsync(ProductListRequest request, CancellationToken cancellationToken = default)
    {
        var queryString = BuildQueryString(request);
        var httpRequest = this.client.CreateRequest(HttpMethod.Get, $"/api/v1/products{queryString}");
        var result = await this.client.ExecuteRequestAsync<ProductListResponse>(httpRequest, cancellationToken);
        return result;
    }

    /// <inheritdoc />
    public async IAsyncEnumerable<ProductResponse> ListAllAsync(
        ProductListRequest? request = null,
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // A null request falls back to default settings, and paging starts from its Page value
        // rather than from a fixed first page.
        request ??= new ProductListRequest();
        var currentPage = request.Page;

        while (true)
        {
            // Each iteration copies the request with only Page replaced, so filters and Limit stay
            // the same on every page.
            var pageRequest = request with { Page = currentPage };
            var response = await ListAsync(pageRequest, cancellationToken);

            // A missing reply or an empty page ends the stream even if HasNext would have said
            // otherwise.
            if (response?.Data == null || response.Data.Count == 0)
                yield break;

            foreach (var product in response.Data)
            {
                yield return product;
            }

            // Check if there are more pages
            if (!response.HasNext)
                yield break;

            currentPage++;
        }
    }

    private static string BuildQueryString(ProductListRequest request)
    {
        // An empty parsed collection is used because its ToString URL-encodes values and joins
        // them as key=value pairs with "&".
        var collection = HttpUtility.ParseQueryString(string.Empty);

        collection["page"] = request.Page.ToString();
        collection["limit"] = request.Limit.ToString();

        // Booleans are lowercased, e.g. true becomes "true" instead of "True".
        if (request.Enabled.HasValue)
            collection["enabled"] = request.Enabled.Value.ToString().ToLower();

        if (!string.IsNullOrWhiteSpace(request.CategoryId))
            collection["category_id"] = request.CategoryId;

        if (!string.IsNullOrWhiteSpace(request.BrandId))
            collection["brand_id"] = request.BrandId;

        if (!string.IsNullOrWhiteSpace(request.Search))
            collection["search"] = request.Search;

        if (request.IsFastMoving.HasValue)
            collection["is_fast_moving"] = request.IsFastMoving.Value.ToString().ToLower();

        if (request.IsRefrigerated.HasValue)
            collection["is_refrigerated"] = request.IsRefrigerated.Value.ToString().ToLower();

        if (request.IsQuickCommerce.HasValue)
            collection["is_quick_commerce"] = request.IsQuickCommerce.Value.ToString().ToLower();

        var queryString = collection.ToString();
        // Page=2, Limit=20, Search="tea" yields "?page=2&limit=20&search=tea".
        return string.IsNullOrEmpty(queryString) ? string.Empty : $"?{queryString}";
    }
}
