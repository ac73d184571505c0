namespace ObleNia.Services;

using System.Globalization;
using System.Text.Json;
using ObleNia.Client;

/// <summary>
/// This is a thin typed wrapper over the service's REST routes. Every method builds exactly one
/// request through the shared client, sends it, and returns the raw JSON response as a JsonElement
/// without reading it. Status handling, errors and authentication headers are left to
/// BaseCalrezoClient. Optional filters become query parameters only when they are non-null. Every
/// path segment taken from a caller is escaped as a single segment, so an identifier containing '/'
/// turns into "%2F" and cannot reach a different route.
/// </summary>
internal sealed class PublicApiService : IPublicApiService
{
    /// <summary>
    /// The single dependency that every method goes through. The service holds no other state, so
    /// how well concurrent calls behave depends only on this client.
    /// </summary>
    private readonly BaseCalrezoClient _client;

    /// <summary>
    /// Stores the client as given, without a null check. A null client is only noticed on the first
    /// method call, as a NullReferenceException, not when the service is constructed.
    /// </summary>
    public PublicApiService(BaseCalrezoClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Shows the simplest shape in this class: a GET with no query and no body, built by the
    /// non-generic CreateRequest overload. The cancellation token reaches only ExecuteRequestAsync,
    /// because creating the request is synchronous.
    /// </summary>
    public async Task<JsonElement> GetAuthCredentialsAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/auth/credentials");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Shows the body-bearing shape. A null body is still sent as something: an EmptyBody instance
    /// goes to CreateRequest&lt;EmptyBody&gt;. Any other object goes through
    /// CreateRequest&lt;object&gt;, so the declared type the client sees is object, whatever
    /// runtime type the caller passes.
    /// </summary>
    public async Task<JsonElement> PostAuthLoginAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        // The conditional picks one of two generic calls, and only the chosen one is evaluated.
        // Both arms use the same literal route, so a path change has to be made in both places or
        // the null-body and non-null-body calls will diverge.
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/auth/login", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/auth/login", (object)body);
        // The JsonElement from ExecuteRequestAsync is returned untouched. Callers must read the
        // property names themselves, because this method defines no model for the login response.
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Same null-body rule as login: calling with no arguments still posts an EmptyBody instance to
    /// the logout route.
    /// </summary>
    public async Task<JsonElement> PostAuthLogoutAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/auth/logout", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/auth/logout", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The refresh call takes its input only from the optional body. This method adds no header or
    /// query of its own to the request.
    /// </summary>
    public async Task<JsonElement> PostAuthRefreshAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/auth/refresh", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/auth/refresh", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Posts to a nested route under auth/resilient. The body handling is the same as the other
    /// POSTs, so a caller that omits the body gets the EmptyBody instance.
    /// </summary>
    public async Task<JsonElement> PostResilientGenerateAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/auth/resilient/generate", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/auth/resilient/generate", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The companion of generate on the same auth/resilient prefix. Which item is revoked can only
    /// come from the body, since this method has no identifier parameter.
    /// </summary>
    public async Task<JsonElement> PostResilientRevokeAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/auth/resilient/revoke", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/auth/resilient/revoke", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A body-less GET with a fixed path. Repeated calls build identical requests.
    /// </summary>
    public async Task<JsonElement> GetAuthStatusAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/auth/status");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Builds the branch list query from nine optional filters. Only a null argument drops a key:
    /// an empty string such as search "" still adds "search=", and active=false still adds
    /// "active=false". Keys are added in parameter order, so page=2, limit=20 and active=true give
    /// "/api/v1/branches?page=2&amp;limit=20&amp;active=true".
    /// </summary>
    public async Task<JsonElement> GetV1BranchesAsync(long? page = null, long? limit = null, string? sort = null, bool? active = null, string? status = null, string? search = null, double? nearLat = null, double? nearLon = null, double? radiusKm = null, CancellationToken cancellationToken = default)
    {
        // A fresh list on each call holds the already-encoded "key=value" pieces. When nothing is
        // added, WithQuery returns the bare path with no trailing '?'.
        var query = new List<string>();
        // page goes through the long overload, so 2 becomes "2" in invariant culture. A negative
        // value is passed on unchanged, for example "-1", because this method checks no range.
        if (page is not null) query.Add($"page={EncodeQuery(page.Value)}");
        if (limit is not null) query.Add($"limit={EncodeQuery(limit.Value)}");
        if (sort is not null) query.Add($"sort={EncodeQuery(sort)}");
        // The bool overload writes lowercase text, so true becomes "true" and not the "True" that
        // bool.ToString gives.
        if (active is not null) query.Add($"active={EncodeQuery(active.Value)}");
        if (status is not null) query.Add($"status={EncodeQuery(status)}");
        if (search is not null) query.Add($"search={EncodeQuery(search)}");
        // The coordinates use the double overload. A longitude of -0.5 becomes "near_lon=-0.5",
        // and 1e20 round-trips to "1E+20" and is sent as "1E%2B20", so a query parser that reads
        // '+' as a space never sees a plus sign.
        if (nearLat is not null) query.Add($"near_lat={EncodeQuery(nearLat.Value)}");
        if (nearLon is not null) query.Add($"near_lon={EncodeQuery(nearLon.Value)}");
        if (radiusKm is not null) query.Add($"radius_km={EncodeQuery(radiusKm.Value)}");
        // WithQuery only joins the pieces and adds no escaping of its own. That is why each value
        // is encoded where it is added, while the literal keys such as near_lat are written
        // exactly as they should go on the wire.
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/branches", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Single-item create. The bulk variant below differs only in its route suffix, and both accept
    /// any body object.
    /// </summary>
    public async Task<JsonElement> PostV1BranchesAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/branches", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/branches", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Posts to the bulk route under branches. This method does not check that the body is a
    /// collection; it passes whatever object it gets.
    /// </summary>
    public async Task<JsonElement> PostBranchesBulkAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/branches/bulk", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/branches/bulk", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The identifier goes into the path through Uri.EscapeDataString. A null ivId throws
    /// ArgumentNullException before any request is created. An empty string yields
    /// "/api/v1/branches/" with a trailing slash and no identifier segment.
    /// </summary>
    public async Task<JsonElement> DeleteV1BranchesAsync(string ivId, CancellationToken cancellationToken = default)
    {
        // Escaping turns an identifier like "a b/c" into "a%20b%2Fc", so it stays one segment. A
        // '?' becomes "%3F" and so cannot start a query string.
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/branches/{Uri.EscapeDataString(ivId)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Same path as DeleteV1BranchesAsync; only the HTTP method differs. The "2" suffix separates
    /// this GET from the list GET on the plural route.
    /// </summary>
    public async Task<JsonElement> GetV1Branches2Async(string ivId, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/branches/{Uri.EscapeDataString(ivId)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Both arms escape ivId the same way. Whether the body is null or not, the route is identical
    /// and only the generic body type changes.
    /// </summary>
    public async Task<JsonElement> PutV1BranchesAsync(string ivId, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/branches/{Uri.EscapeDataString(ivId)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/branches/{Uri.EscapeDataString(ivId)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The escaped identifier sits in the middle of the path, with "/working-hours" after it. An id
    /// that contains '/' cannot change which sub-route is hit, because that character is escaped.
    /// </summary>
    public async Task<JsonElement> PutBranchesWorkingHoursAsync(string ivId, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/branches/{Uri.EscapeDataString(ivId)}/working-hours", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/branches/{Uri.EscapeDataString(ivId)}/working-hours", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Brand listing uses four filters. has_products is sent only when hasProducts is non-null, so
    /// omitting it and passing false give different requests.
    /// </summary>
    public async Task<JsonElement> GetV1BrandsAsync(long? page = null, long? limit = null, string? search = null, bool? hasProducts = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (page is not null) query.Add($"page={EncodeQuery(page.Value)}");
        if (limit is not null) query.Add($"limit={EncodeQuery(limit.Value)}");
        if (search is not null) query.Add($"search={EncodeQuery(search)}");
        if (hasProducts is not null) query.Add($"has_products={EncodeQuery(hasProducts.Value)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/brands", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Create a single brand; a null body sends an EmptyBody instance.
    /// </summary>
    public async Task<JsonElement> PostV1BrandsAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/brands", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/brands", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Bulk create on the brands route, with the same body rules as the single create.
    /// </summary>
    public async Task<JsonElement> PostBrandsBulkAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/brands/bulk", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/brands/bulk", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// force is optional, so three request shapes are possible: no query, "?force=true", or
    /// "?force=false". Passing false is not the same as leaving it out.
    /// </summary>
    public async Task<JsonElement> DeleteBrandsCodeAsync(string brandCode, bool? force = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (force is not null) query.Add($"force={EncodeQuery(force.Value)}");
        // WithQuery appends the query after the escaped code segment. A code containing '?' cannot
        // collide with the real query, because EscapeDataString has already turned that '?' into
        // "%3F".
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, WithQuery($"/api/v1/brands/code/{Uri.EscapeDataString(brandCode)}", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A lookup by code under the /code/ sub-route. This is a different path from
    /// GetV1Brands2Async, which puts the value straight after /brands/.
    /// </summary>
    public async Task<JsonElement> GetBrandsCodeAsync(string brandCode, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/brands/code/{Uri.EscapeDataString(brandCode)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Replaces a brand addressed by its code. The body is passed as given, with no merging of
    /// fields.
    /// </summary>
    public async Task<JsonElement> PutBrandsCodeAsync(string brandCode, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/brands/code/{Uri.EscapeDataString(brandCode)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/brands/code/{Uri.EscapeDataString(brandCode)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PATCH on the products sub-resource of a brand code. What the patch contains comes only from
    /// the body.
    /// </summary>
    public async Task<JsonElement> PatchCodeProductsAsync(string brandCode, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Patch, $"/api/v1/brands/code/{Uri.EscapeDataString(brandCode)}/products", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Patch, $"/api/v1/brands/code/{Uri.EscapeDataString(brandCode)}/products", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the brands health route, which takes no parameters.
    /// </summary>
    public async Task<JsonElement> GetBrandsHealthAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/brands/health");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Deletes through /brands/{brandCode}, without /code/, and has no force flag.
    /// DeleteBrandsCodeAsync is the variant that takes one.
    /// </summary>
    public async Task<JsonElement> DeleteV1BrandsAsync(string brandCode, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/brands/{Uri.EscapeDataString(brandCode)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The "2" suffix marks this GET on /brands/{brandCode}, which shares its path with
    /// DeleteV1BrandsAsync and PutV1BrandsAsync.
    /// </summary>
    public async Task<JsonElement> GetV1Brands2Async(string brandCode, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/brands/{Uri.EscapeDataString(brandCode)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PUT on the same /brands/{brandCode} path as the delete and get above.
    /// </summary>
    public async Task<JsonElement> PutV1BrandsAsync(string brandCode, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/brands/{Uri.EscapeDataString(brandCode)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/brands/{Uri.EscapeDataString(brandCode)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Category listing with six filters. parent is a string and depth is a long, so depth=3 is
    /// sent as "depth=3", while a parent value such as "a&amp;b" is escaped to "a%26b" and cannot
    /// split off into a second parameter.
    /// </summary>
    public async Task<JsonElement> GetV1CategoriesAsync(long? page = null, long? limit = null, string? parent = null, string? search = null, bool? hasProducts = null, long? depth = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (page is not null) query.Add($"page={EncodeQuery(page.Value)}");
        if (limit is not null) query.Add($"limit={EncodeQuery(limit.Value)}");
        if (parent is not null) query.Add($"parent={EncodeQuery(parent)}");
        if (search is not null) query.Add($"search={EncodeQuery(search)}");
        if (hasProducts is not null) query.Add($"has_products={EncodeQuery(hasProducts.Value)}");
        if (depth is not null) query.Add($"depth={EncodeQuery(depth.Value)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/categories", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Create a single category.
    /// </summary>
    public async Task<JsonElement> PostV1CategoriesAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/categories", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/categories", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Bulk create for categories.
    /// </summary>
    public async Task<JsonElement> PostCategoriesBulkAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/categories/bulk", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/categories/bulk", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Two independent flags are appended in a fixed order, force first and then cascade. With
    /// force=null and cascade=true the query is "?cascade=true" alone; with both set it is
    /// "?force=true&amp;cascade=false" or a similar pair.
    /// </summary>
    public async Task<JsonElement> DeleteCategoriesCodeAsync(string code, bool? force = null, bool? cascade = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (force is not null) query.Add($"force={EncodeQuery(force.Value)}");
        if (cascade is not null) query.Add($"cascade={EncodeQuery(cascade.Value)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, WithQuery($"/api/v1/categories/code/{Uri.EscapeDataString(code)}", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Fetches a category by code through the /code/ route.
    /// </summary>
    public async Task<JsonElement> GetCategoriesCodeAsync(string code, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/categories/code/{Uri.EscapeDataString(code)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Replaces a category addressed by code.
    /// </summary>
    public async Task<JsonElement> PutCategoriesCodeAsync(string code, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/categories/code/{Uri.EscapeDataString(code)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/categories/code/{Uri.EscapeDataString(code)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PATCH to "/move" under a category code. The target of the move is given only in the body.
    /// </summary>
    public async Task<JsonElement> PatchCodeMoveAsync(string code, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Patch, $"/api/v1/categories/code/{Uri.EscapeDataString(code)}/move", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Patch, $"/api/v1/categories/code/{Uri.EscapeDataString(code)}/move", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Shares its name stem with the brand method PatchCodeProductsAsync. The "2" suffix only tells
    /// the two apart; this one targets /categories/code/{code}/products.
    /// </summary>
    public async Task<JsonElement> PatchCodeProducts2Async(string code, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Patch, $"/api/v1/categories/code/{Uri.EscapeDataString(code)}/products", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Patch, $"/api/v1/categories/code/{Uri.EscapeDataString(code)}/products", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the categories health route.
    /// </summary>
    public async Task<JsonElement> GetCategoriesHealthAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/categories/health");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// root is optional here and goes into the query, not the path. When both arguments are null
    /// the request is the bare "/api/v1/categories/tree".
    /// </summary>
    public async Task<JsonElement> GetCategoriesTreeAsync(string? root = null, long? maxDepth = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (root is not null) query.Add($"root={EncodeQuery(root)}");
        if (maxDepth is not null) query.Add($"max_depth={EncodeQuery(maxDepth.Value)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/categories/tree", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Deletes through /categories/{code}, without /code/, and takes no force or cascade flags.
    /// </summary>
    public async Task<JsonElement> DeleteV1CategoriesAsync(string code, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/categories/{Uri.EscapeDataString(code)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// GET on /categories/{code}; the "2" suffix separates it from the list method.
    /// </summary>
    public async Task<JsonElement> GetV1Categories2Async(string code, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/categories/{Uri.EscapeDataString(code)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PUT on the same /categories/{code} path.
    /// </summary>
    public async Task<JsonElement> PutV1CategoriesAsync(string code, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/categories/{Uri.EscapeDataString(code)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/categories/{Uri.EscapeDataString(code)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Customer groups can only be paged; no other filter is offered.
    /// </summary>
    public async Task<JsonElement> GetV1CustomerGroupsAsync(long? page = null, long? limit = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (page is not null) query.Add($"page={EncodeQuery(page.Value)}");
        if (limit is not null) query.Add($"limit={EncodeQuery(limit.Value)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/customer-groups", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Create a customer group.
    /// </summary>
    public async Task<JsonElement> PostV1CustomerGroupsAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/customer-groups", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/customer-groups", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Customer groups are addressed by id. Only delete and put take that id here, and no
    /// single-group GET exists in this class.
    /// </summary>
    public async Task<JsonElement> DeleteV1CustomerGroupsAsync(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/customer-groups/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Replaces a customer group by id.
    /// </summary>
    public async Task<JsonElement> PutV1CustomerGroupsAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/customer-groups/{Uri.EscapeDataString(id)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/customer-groups/{Uri.EscapeDataString(id)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Customer listing: paging plus status, type and search strings, each escaped and added only
    /// when non-null.
    /// </summary>
    public async Task<JsonElement> GetV1CustomersAsync(long? page = null, long? limit = null, string? status = null, string? type = null, string? search = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (page is not null) query.Add($"page={EncodeQuery(page.Value)}");
        if (limit is not null) query.Add($"limit={EncodeQuery(limit.Value)}");
        if (status is not null) query.Add($"status={EncodeQuery(status)}");
        if (type is not null) query.Add($"type={EncodeQuery(type)}");
        if (search is not null) query.Add($"search={EncodeQuery(search)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/customers", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Create a single customer.
    /// </summary>
    public async Task<JsonElement> PostV1CustomersAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/customers", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/customers", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Bulk create for customers.
    /// </summary>
    public async Task<JsonElement> PostCustomersBulkAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/customers/bulk", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/customers/bulk", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// email and phone are independent. Passing neither sends the bare lookup route. A phone such
    /// as "+12" is escaped to "%2B12", so the plus survives in the query.
    /// </summary>
    public async Task<JsonElement> GetCustomersLookupAsync(string? email = null, string? phone = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (email is not null) query.Add($"email={EncodeQuery(email)}");
        if (phone is not null) query.Add($"phone={EncodeQuery(phone)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/customers/lookup", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Search here is a POST whose criteria travel in the body, unlike the search query parameter
    /// used on the list routes.
    /// </summary>
    public async Task<JsonElement> PostCustomersSearchAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/customers/search", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/customers/search", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Lists the addresses nested under one customer id.
    /// </summary>
    public async Task<JsonElement> GetCustomersAddressesAsync(string customerId, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/customers/{Uri.EscapeDataString(customerId)}/addresses");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Adds an address under the escaped customer id.
    /// </summary>
    public async Task<JsonElement> PostCustomersAddressesAsync(string customerId, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/customers/{Uri.EscapeDataString(customerId)}/addresses", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/customers/{Uri.EscapeDataString(customerId)}/addresses", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Both identifiers are escaped separately, so each stays in its own segment. A null in either
    /// throws ArgumentNullException before the request exists.
    /// </summary>
    public async Task<JsonElement> DeleteCustomersAddressesAsync(string customerId, string addressId, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/customers/{Uri.EscapeDataString(customerId)}/addresses/{Uri.EscapeDataString(addressId)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PUT on a single address. Each branch of the conditional escapes both ids again.
    /// </summary>
    public async Task<JsonElement> PutCustomersAddressesAsync(string customerId, string addressId, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/customers/{Uri.EscapeDataString(customerId)}/addresses/{Uri.EscapeDataString(addressId)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/customers/{Uri.EscapeDataString(customerId)}/addresses/{Uri.EscapeDataString(addressId)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Deletes a customer by id.
    /// </summary>
    public async Task<JsonElement> DeleteV1CustomersAsync(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/customers/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// GET on /customers/{id}; the "2" suffix separates it from the list call.
    /// </summary>
    public async Task<JsonElement> GetV1Customers2Async(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/customers/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Replaces a customer by id.
    /// </summary>
    public async Task<JsonElement> PutV1CustomersAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/customers/{Uri.EscapeDataString(id)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/customers/{Uri.EscapeDataString(id)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Generics listing uses the same four filters as brands, with the same null-only omission
    /// rule.
    /// </summary>
    public async Task<JsonElement> GetV1GenericsAsync(long? page = null, long? limit = null, string? search = null, bool? hasProducts = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (page is not null) query.Add($"page={EncodeQuery(page.Value)}");
        if (limit is not null) query.Add($"limit={EncodeQuery(limit.Value)}");
        if (search is not null) query.Add($"search={EncodeQuery(search)}");
        if (hasProducts is not null) query.Add($"has_products={EncodeQuery(hasProducts.Value)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/generics", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Create a single generic.
    /// </summary>
    public async Task<JsonElement> PostV1GenericsAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/generics", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/generics", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Bulk create for generics.
    /// </summary>
    public async Task<JsonElement> PostGenericsBulkAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/generics/bulk", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/generics/bulk", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The optional force flag is handled exactly as in DeleteBrandsCodeAsync: null omits it and
    /// false is sent explicitly.
    /// </summary>
    public async Task<JsonElement> DeleteGenericsCodeAsync(string genericCode, bool? force = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (force is not null) query.Add($"force={EncodeQuery(force.Value)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, WithQuery($"/api/v1/generics/code/{Uri.EscapeDataString(genericCode)}", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Fetches a generic by code through the /code/ route.
    /// </summary>
    public async Task<JsonElement> GetGenericsCodeAsync(string genericCode, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/generics/code/{Uri.EscapeDataString(genericCode)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Replaces a generic addressed by code.
    /// </summary>
    public async Task<JsonElement> PutGenericsCodeAsync(string genericCode, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/generics/code/{Uri.EscapeDataString(genericCode)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/generics/code/{Uri.EscapeDataString(genericCode)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the generics health route.
    /// </summary>
    public async Task<JsonElement> GetGenericsHealthAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/generics/health");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Search for generics is a POST with its criteria in the body.
    /// </summary>
    public async Task<JsonElement> PostGenericsSearchAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/generics/search", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/generics/search", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Deletes through /generics/{genericCode} and takes no force flag.
    /// </summary>
    public async Task<JsonElement> DeleteV1GenericsAsync(string genericCode, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/generics/{Uri.EscapeDataString(genericCode)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// GET on /generics/{genericCode}; the "2" suffix separates it from the list call.
    /// </summary>
    public async Task<JsonElement> GetV1Generics2Async(string genericCode, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/generics/{Uri.EscapeDataString(genericCode)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PUT on the same /generics/{genericCode} path.
    /// </summary>
    public async Task<JsonElement> PutV1GenericsAsync(string genericCode, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/generics/{Uri.EscapeDataString(genericCode)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/generics/{Uri.EscapeDataString(genericCode)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The top-level health route; the per-resource health routes have their own methods.
    /// </summary>
    public async Task<JsonElement> GetV1HealthAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/health");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on a nested system route under health.
    /// </summary>
    public async Task<JsonElement> GetHealthSystemAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/health/system");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Fetches one job by id. This class has no list or create method for jobs.
    /// </summary>
    public async Task<JsonElement> GetV1JobsAsync(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/jobs/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Offer listing with twelve optional filters, added in parameter order. is_active and synced
    /// are booleans sent as lowercase text. The target and organization ids are strings that are
    /// escaped before they go into the query.
    /// </summary>
    public async Task<JsonElement> GetV1OffersAsync(long? page = null, long? limit = null, string? sort = null, string? status = null, string? offerType = null, string? targetScope = null, string? organizationAppId = null, string? targetIvId = null, string? targetBarcode = null, bool? isActive = null, bool? synced = null, string? search = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (page is not null) query.Add($"page={EncodeQuery(page.Value)}");
        if (limit is not null) query.Add($"limit={EncodeQuery(limit.Value)}");
        if (sort is not null) query.Add($"sort={EncodeQuery(sort)}");
        if (status is not null) query.Add($"status={EncodeQuery(status)}");
        if (offerType is not null) query.Add($"offer_type={EncodeQuery(offerType)}");
        if (targetScope is not null) query.Add($"target_scope={EncodeQuery(targetScope)}");
        if (organizationAppId is not null) query.Add($"organization_app_id={EncodeQuery(organizationAppId)}");
        if (targetIvId is not null) query.Add($"target_iv_id={EncodeQuery(targetIvId)}");
        if (targetBarcode is not null) query.Add($"target_barcode={EncodeQuery(targetBarcode)}");
        if (isActive is not null) query.Add($"is_active={EncodeQuery(isActive.Value)}");
        if (synced is not null) query.Add($"synced={EncodeQuery(synced.Value)}");
        if (search is not null) query.Add($"search={EncodeQuery(search)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/offers", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Create a single offer.
    /// </summary>
    public async Task<JsonElement> PostV1OffersAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/offers", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/offers", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Bulk create for offers.
    /// </summary>
    public async Task<JsonElement> PostOffersBulkAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/offers/bulk", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/offers/bulk", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Deletes an offer by id.
    /// </summary>
    public async Task<JsonElement> DeleteV1OffersAsync(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/offers/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// GET on /offers/{id}; the "2" suffix separates it from the list call.
    /// </summary>
    public async Task<JsonElement> GetV1Offers2Async(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/offers/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Replaces an offer by id.
    /// </summary>
    public async Task<JsonElement> PutV1OffersAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/offers/{Uri.EscapeDataString(id)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/offers/{Uri.EscapeDataString(id)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// POSTs to "/clone" under an offer id. Any overrides for the copy can only come from the body.
    /// </summary>
    public async Task<JsonElement> PostOffersCloneAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/offers/{Uri.EscapeDataString(id)}/clone", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/offers/{Uri.EscapeDataString(id)}/clone", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PATCH to the status sub-route of an offer. The new status is carried in the body.
    /// </summary>
    public async Task<JsonElement> PatchOffersStatusAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Patch, $"/api/v1/offers/{Uri.EscapeDataString(id)}/status", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Patch, $"/api/v1/offers/{Uri.EscapeDataString(id)}/status", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Order listing with sixteen optional filters. The date bounds from and to are plain strings
    /// sent after escaping, and nothing here checks their format. sort is added after search, so
    /// the query order does not follow where sort appears on other list routes.
    /// </summary>
    public async Task<JsonElement> GetV1OrdersAsync(long? page = null, long? limit = null, string? status = null, string? paymentStatus = null, string? fulfillmentStatus = null, string? source = null, string? customerEmail = null, string? from = null, string? to = null, string? search = null, string? sort = null, double? minAmount = null, double? maxAmount = null, string? currency = null, string? format = null, string? include = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (page is not null) query.Add($"page={EncodeQuery(page.Value)}");
        if (limit is not null) query.Add($"limit={EncodeQuery(limit.Value)}");
        if (status is not null) query.Add($"status={EncodeQuery(status)}");
        if (paymentStatus is not null) query.Add($"payment_status={EncodeQuery(paymentStatus)}");
        if (fulfillmentStatus is not null) query.Add($"fulfillment_status={EncodeQuery(fulfillmentStatus)}");
        if (source is not null) query.Add($"source={EncodeQuery(source)}");
        if (customerEmail is not null) query.Add($"customer_email={EncodeQuery(customerEmail)}");
        if (from is not null) query.Add($"from={EncodeQuery(from)}");
        if (to is not null) query.Add($"to={EncodeQuery(to)}");
        if (search is not null) query.Add($"search={EncodeQuery(search)}");
        if (sort is not null) query.Add($"sort={EncodeQuery(sort)}");
        // The amounts use the double overload: 19.99 is sent as "19.99" in invariant culture no
        // matter what the current culture is, so a comma decimal separator never reaches the
        // query.
        if (minAmount is not null) query.Add($"min_amount={EncodeQuery(minAmount.Value)}");
        if (maxAmount is not null) query.Add($"max_amount={EncodeQuery(maxAmount.Value)}");
        if (currency is not null) query.Add($"currency={EncodeQuery(currency)}");
        if (format is not null) query.Add($"format={EncodeQuery(format)}");
        if (include is not null) query.Add($"include={EncodeQuery(include)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/orders", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Create a single order.
    /// </summary>
    public async Task<JsonElement> PostV1OrdersAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/orders", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/orders", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the hyphenated orders-dashboard route, which is separate from /orders.
    /// </summary>
    public async Task<JsonElement> GetV1OrdersDashboardAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/orders-dashboard");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Even though it is an export route, the result is still requested as JsonElement, like every
    /// other call.
    /// </summary>
    public async Task<JsonElement> GetOrdersDashboardExportAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/orders-dashboard/export");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Summary analytics take three optional strings. group_by is sent exactly as escaped and is
    /// not checked against any fixed set of values.
    /// </summary>
    public async Task<JsonElement> GetAnalyticsSummaryAsync(string? from = null, string? to = null, string? groupBy = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (from is not null) query.Add($"from={EncodeQuery(from)}");
        if (to is not null) query.Add($"to={EncodeQuery(to)}");
        if (groupBy is not null) query.Add($"group_by={EncodeQuery(groupBy)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/orders/analytics/summary", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// DELETE on the bulk route with no body and no query; this method sends nothing to choose
    /// which orders are affected.
    /// </summary>
    public async Task<JsonElement> DeleteOrdersBulkAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, "/api/v1/orders/bulk");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Bulk create for orders, on the same route the bulk delete uses.
    /// </summary>
    public async Task<JsonElement> PostOrdersBulkAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/orders/bulk", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/orders/bulk", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PATCH for changing the status of many orders. Which orders and which status both come from
    /// the body.
    /// </summary>
    public async Task<JsonElement> PatchBulkStatusAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Patch, "/api/v1/orders/bulk/status", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Patch, "/api/v1/orders/bulk/status", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Change feed query: cursor and since are escaped strings, while limit and wait are longs.
    /// This method sets no timeout of its own, so a long wait value only needs the shared client
    /// and the cancellation token to allow it.
    /// </summary>
    public async Task<JsonElement> GetOrdersChangesAsync(string? cursor = null, string? since = null, long? limit = null, string? include = null, long? wait = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (cursor is not null) query.Add($"cursor={EncodeQuery(cursor)}");
        if (since is not null) query.Add($"since={EncodeQuery(since)}");
        if (limit is not null) query.Add($"limit={EncodeQuery(limit.Value)}");
        if (include is not null) query.Add($"include={EncodeQuery(include)}");
        if (wait is not null) query.Add($"wait={EncodeQuery(wait.Value)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/orders/changes", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// days is the only filter; a null sends the bare export route.
    /// </summary>
    public async Task<JsonElement> GetOrdersExportAsync(long? days = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (days is not null) query.Add($"days={EncodeQuery(days.Value)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/orders/export", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the detailed export route.
    /// </summary>
    public async Task<JsonElement> GetExportDetailedAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/orders/export/detailed");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the summary export route.
    /// </summary>
    public async Task<JsonElement> GetExportSummaryAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/orders/export/summary");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Deletes an order by id.
    /// </summary>
    public async Task<JsonElement> DeleteV1OrdersAsync(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/orders/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A single-order GET that also accepts format and include, appended after the escaped id. With
    /// both null the path is just "/api/v1/orders/{id}".
    /// </summary>
    public async Task<JsonElement> GetV1Orders2Async(string id, string? format = null, string? include = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (format is not null) query.Add($"format={EncodeQuery(format)}");
        if (include is not null) query.Add($"include={EncodeQuery(include)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery($"/api/v1/orders/{Uri.EscapeDataString(id)}", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Replaces an order by id.
    /// </summary>
    public async Task<JsonElement> PutV1OrdersAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/orders/{Uri.EscapeDataString(id)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/orders/{Uri.EscapeDataString(id)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PATCH to the logistics sub-route of one order.
    /// </summary>
    public async Task<JsonElement> PatchOrdersLogisticsAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Patch, $"/api/v1/orders/{Uri.EscapeDataString(id)}/logistics", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Patch, $"/api/v1/orders/{Uri.EscapeDataString(id)}/logistics", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Lists the shipments under one order.
    /// </summary>
    public async Task<JsonElement> GetOrdersShipmentsAsync(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipments");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Creates a shipment under an order id.
    /// </summary>
    public async Task<JsonElement> PostOrdersShipmentsAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipments", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipments", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The order id and the shipment id are escaped separately. An action verb segment, here
    /// "cancel", follows them.
    /// </summary>
    public async Task<JsonElement> PostShipmentsCancelAsync(string id, string shipmentId, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipments/{Uri.EscapeDataString(shipmentId)}/cancel", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipments/{Uri.EscapeDataString(shipmentId)}/cancel", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Same two-id shape as cancel, with the hyphenated "confirm-absent" action.
    /// </summary>
    public async Task<JsonElement> PostShipmentsConfirmAbsentAsync(string id, string shipmentId, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipments/{Uri.EscapeDataString(shipmentId)}/confirm-absent", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipments/{Uri.EscapeDataString(shipmentId)}/confirm-absent", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// POST to the documents action on one shipment.
    /// </summary>
    public async Task<JsonElement> PostShipmentsDocumentsAsync(string id, string shipmentId, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipments/{Uri.EscapeDataString(shipmentId)}/documents", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipments/{Uri.EscapeDataString(shipmentId)}/documents", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// POST to the refresh action on one shipment. Its body handling is the same as the other
    /// shipment actions.
    /// </summary>
    public async Task<JsonElement> PostShipmentsRefreshAsync(string id, string shipmentId, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipments/{Uri.EscapeDataString(shipmentId)}/refresh", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipments/{Uri.EscapeDataString(shipmentId)}/refresh", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Lists the shipping apps for one order.
    /// </summary>
    public async Task<JsonElement> GetOrdersShippingAppsAsync(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipping-apps");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Rates are requested with a POST, so any parameters for the quote travel in the body.
    /// </summary>
    public async Task<JsonElement> PostOrdersShippingRatesAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipping-rates", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/orders/{Uri.EscapeDataString(id)}/shipping-rates", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PATCH to the status sub-route of one order, which is separate from the bulk status route.
    /// </summary>
    public async Task<JsonElement> PatchOrdersStatusAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Patch, $"/api/v1/orders/{Uri.EscapeDataString(id)}/status", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Patch, $"/api/v1/orders/{Uri.EscapeDataString(id)}/status", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Creates a payment order under payments; the route is unrelated to /api/v1/orders.
    /// </summary>
    public async Task<JsonElement> PostPaymentsOrdersAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/payments/orders", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/payments/orders", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Fetches a payment order by id.
    /// </summary>
    public async Task<JsonElement> GetPaymentsOrdersAsync(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/payments/orders/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// POST to the confirm action on a payment order.
    /// </summary>
    public async Task<JsonElement> PostOrdersConfirmAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/payments/orders/{Uri.EscapeDataString(id)}/confirm", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/payments/orders/{Uri.EscapeDataString(id)}/confirm", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the payments status route.
    /// </summary>
    public async Task<JsonElement> GetPaymentsStatusAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/payments/status");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The simplest call in the class, with a fixed path, no query and no body.
    /// </summary>
    public async Task<JsonElement> GetV1PingAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/ping");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Product listing with ten filters. Four of them are booleans that are sent only when
    /// non-null, so isRefrigerated=false adds "is_refrigerated=false" rather than dropping the key.
    /// </summary>
    public async Task<JsonElement> GetV1ProductsAsync(long? page = null, long? limit = null, bool? enabled = null, string? categoryId = null, string? brandId = null, string? search = null, bool? isFastMoving = null, bool? isRefrigerated = null, bool? isQuickCommerce = null, bool? hasStock = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (page is not null) query.Add($"page={EncodeQuery(page.Value)}");
        if (limit is not null) query.Add($"limit={EncodeQuery(limit.Value)}");
        if (enabled is not null) query.Add($"enabled={EncodeQuery(enabled.Value)}");
        if (categoryId is not null) query.Add($"category_id={EncodeQuery(categoryId)}");
        if (brandId is not null) query.Add($"brand_id={EncodeQuery(brandId)}");
        if (search is not null) query.Add($"search={EncodeQuery(search)}");
        if (isFastMoving is not null) query.Add($"is_fast_moving={EncodeQuery(isFastMoving.Value)}");
        if (isRefrigerated is not null) query.Add($"is_refrigerated={EncodeQuery(isRefrigerated.Value)}");
        if (isQuickCommerce is not null) query.Add($"is_quick_commerce={EncodeQuery(isQuickCommerce.Value)}");
        if (hasStock is not null) query.Add($"has_stock={EncodeQuery(hasStock.Value)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/products", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Create a single product.
    /// </summary>
    public async Task<JsonElement> PostV1ProductsAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/products", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/products", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Bulk create for products.
    /// </summary>
    public async Task<JsonElement> PostProductsBulkAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/products/bulk", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/products/bulk", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the products export route; the result is still read as JsonElement.
    /// </summary>
    public async Task<JsonElement> GetProductsExportAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/products/export");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the products health route.
    /// </summary>
    public async Task<JsonElement> GetProductsHealthAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/products/health");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Addresses a product through the /iv/ sub-route. DeleteV1ProductsAsync uses /products/{ivId}
    /// without it, so the two build different paths from the same id.
    /// </summary>
    public async Task<JsonElement> DeleteProductsIvAsync(string ivId, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/products/iv/{Uri.EscapeDataString(ivId)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// GET through /products/iv/{ivId}.
    /// </summary>
    public async Task<JsonElement> GetProductsIvAsync(string ivId, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/products/iv/{Uri.EscapeDataString(ivId)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PUT through /products/iv/{ivId}.
    /// </summary>
    public async Task<JsonElement> PutProductsIvAsync(string ivId, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/products/iv/{Uri.EscapeDataString(ivId)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/products/iv/{Uri.EscapeDataString(ivId)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// POST and PUT both exist for the same ai-description/draft path. Only the HTTP method chosen
    /// by the caller tells them apart.
    /// </summary>
    public async Task<JsonElement> PostAiDescriptionDraftAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/products/{Uri.EscapeDataString(id)}/ai-description/draft", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/products/{Uri.EscapeDataString(id)}/ai-description/draft", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PUT on the same draft path as the POST above, taking the draft's content from the body.
    /// </summary>
    public async Task<JsonElement> PutAiDescriptionDraftAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/products/{Uri.EscapeDataString(id)}/ai-description/draft", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/products/{Uri.EscapeDataString(id)}/ai-description/draft", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The photo is passed like any other body, as object. This class adds no separate content
    /// handling, so how the object is written is left to CreateRequest.
    /// </summary>
    public async Task<JsonElement> PostProductsPhotoAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/products/{Uri.EscapeDataString(id)}/photo", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/products/{Uri.EscapeDataString(id)}/photo", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Deletes through /products/{ivId}, without /iv/.
    /// </summary>
    public async Task<JsonElement> DeleteV1ProductsAsync(string ivId, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/products/{Uri.EscapeDataString(ivId)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// GET on /products/{ivId}; the "2" suffix separates it from the list call.
    /// </summary>
    public async Task<JsonElement> GetV1Products2Async(string ivId, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/products/{Uri.EscapeDataString(ivId)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// PUT on /products/{ivId}, without /iv/.
    /// </summary>
    public async Task<JsonElement> PutV1ProductsAsync(string ivId, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, $"/api/v1/products/{Uri.EscapeDataString(ivId)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, $"/api/v1/products/{Uri.EscapeDataString(ivId)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Lists providers with a fixed path.
    /// </summary>
    public async Task<JsonElement> GetV1ProvidersAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/providers");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The provider name goes into the path, escaped, rather than into the query.
    /// </summary>
    public async Task<JsonElement> GetProvidersConfigAsync(string provider, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/providers/config/{Uri.EscapeDataString(provider)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Here provider is a query filter, unlike in the config route. org_app_id is written with its
    /// own short key name.
    /// </summary>
    public async Task<JsonElement> GetProvidersPaylinksAsync(string? provider = null, string? orgAppId = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (provider is not null) query.Add($"provider={EncodeQuery(provider)}");
        if (orgAppId is not null) query.Add($"org_app_id={EncodeQuery(orgAppId)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery("/api/v1/providers/paylinks", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Creates a paylink from the body.
    /// </summary>
    public async Task<JsonElement> PostProvidersPaylinksAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/providers/paylinks", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/providers/paylinks", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// GET on a single paylink by id; the "2" suffix separates it from the filtered list call.
    /// </summary>
    public async Task<JsonElement> GetProvidersPaylinks2Async(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/providers/paylinks/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// POST to the cancel action on one paylink.
    /// </summary>
    public async Task<JsonElement> PostPaylinksCancelAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/providers/paylinks/{Uri.EscapeDataString(id)}/cancel", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/providers/paylinks/{Uri.EscapeDataString(id)}/cancel", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// POST to the capture action on one paylink. Any amount or other detail can only come from the
    /// body.
    /// </summary>
    public async Task<JsonElement> PostPaylinksCaptureAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/providers/paylinks/{Uri.EscapeDataString(id)}/capture", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/providers/paylinks/{Uri.EscapeDataString(id)}/capture", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// SKU listing takes no filters at all, unlike the other list routes.
    /// </summary>
    public async Task<JsonElement> GetV1SkusAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/skus");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Create a single SKU.
    /// </summary>
    public async Task<JsonElement> PostV1SkusAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/skus", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/skus", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Bulk create for SKUs.
    /// </summary>
    public async Task<JsonElement> PostSkusBulkAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/skus/bulk", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/skus/bulk", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the feed-prices route.
    /// </summary>
    public async Task<JsonElement> GetSkusFeedPricesAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/skus/feed-prices");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the SKUs health route.
    /// </summary>
    public async Task<JsonElement> GetSkusHealthAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/skus/health");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// branch_iv_id narrows the delete to one branch only when given. A null sends the bare
    /// /skus/iv/{ivId} path.
    /// </summary>
    public async Task<JsonElement> DeleteSkusIvAsync(string ivId, string? branchIvId = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (branchIvId is not null) query.Add($"branch_iv_id={EncodeQuery(branchIvId)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, WithQuery($"/api/v1/skus/iv/{Uri.EscapeDataString(ivId)}", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The same optional branch filter on the SKU GET.
    /// </summary>
    public async Task<JsonElement> GetSkusIvAsync(string ivId, string? branchIvId = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (branchIvId is not null) query.Add($"branch_iv_id={EncodeQuery(branchIvId)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery($"/api/v1/skus/iv/{Uri.EscapeDataString(ivId)}", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// The body comes before branchIvId in the parameter list. A positional call PutSkusIvAsync(id,
    /// null, "b1") therefore sends an EmptyBody instance with "?branch_iv_id=b1".
    /// </summary>
    public async Task<JsonElement> PutSkusIvAsync(string ivId, object? body = null, string? branchIvId = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (branchIvId is not null) query.Add($"branch_iv_id={EncodeQuery(branchIvId)}");
        // The query list is built before the conditional, so both arms carry the same branch
        // filter. WithQuery runs only in the arm that is evaluated.
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Put, WithQuery($"/api/v1/skus/iv/{Uri.EscapeDataString(ivId)}", query), new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Put, WithQuery($"/api/v1/skus/iv/{Uri.EscapeDataString(ivId)}", query), (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Same query and body layout as PutSkusIvAsync, with the query placed after the "/stock"
    /// segment.
    /// </summary>
    public async Task<JsonElement> PatchIvStockAsync(string ivId, object? body = null, string? branchIvId = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (branchIvId is not null) query.Add($"branch_iv_id={EncodeQuery(branchIvId)}");
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Patch, WithQuery($"/api/v1/skus/iv/{Uri.EscapeDataString(ivId)}/stock", query), new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Patch, WithQuery($"/api/v1/skus/iv/{Uri.EscapeDataString(ivId)}/stock", query), (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// A fixed GET on the telemetry route.
    /// </summary>
    public async Task<JsonElement> GetV1TelemetryAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/telemetry");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Lists webhook subscriptions with no filters.
    /// </summary>
    public async Task<JsonElement> GetV1WebhookSubscriptionsAsync(CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, "/api/v1/webhook-subscriptions");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Creates a webhook subscription from the body.
    /// </summary>
    public async Task<JsonElement> PostV1WebhookSubscriptionsAsync(object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, "/api/v1/webhook-subscriptions", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, "/api/v1/webhook-subscriptions", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Deletes a subscription by id.
    /// </summary>
    public async Task<JsonElement> DeleteV1WebhookSubscriptionsAsync(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Delete, $"/api/v1/webhook-subscriptions/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// GET on one subscription; the "2" suffix separates it from the list call.
    /// </summary>
    public async Task<JsonElement> GetV1WebhookSubscriptions2Async(string id, CancellationToken cancellationToken = default)
    {
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, $"/api/v1/webhook-subscriptions/{Uri.EscapeDataString(id)}");
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Subscriptions are updated with PATCH, not PUT, unlike most other resources in this class.
    /// </summary>
    public async Task<JsonElement> PatchV1WebhookSubscriptionsAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Patch, $"/api/v1/webhook-subscriptions/{Uri.EscapeDataString(id)}", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Patch, $"/api/v1/webhook-subscriptions/{Uri.EscapeDataString(id)}", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Filters the delivery list of one subscription. status and limit are added only when non-null
    /// and go after the escaped id.
    /// </summary>
    public async Task<JsonElement> GetWebhookSubscriptionsDeliveriesAsync(string id, string? status = null, long? limit = null, CancellationToken cancellationToken = default)
    {
        var query = new List<string>();
        if (status is not null) query.Add($"status={EncodeQuery(status)}");
        if (limit is not null) query.Add($"limit={EncodeQuery(limit.Value)}");
        var request = _client.CreateRequest(System.Net.Http.HttpMethod.Get, WithQuery($"/api/v1/webhook-subscriptions/{Uri.EscapeDataString(id)}/deliveries", query));
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Two ids, subscription and delivery, are escaped separately before the replay action.
    /// </summary>
    public async Task<JsonElement> PostDeliveriesReplayAsync(string id, string deliveryId, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/webhook-subscriptions/{Uri.EscapeDataString(id)}/deliveries/{Uri.EscapeDataString(deliveryId)}/replay", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/webhook-subscriptions/{Uri.EscapeDataString(id)}/deliveries/{Uri.EscapeDataString(deliveryId)}/replay", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// POST to rotate-secret. Any new secret comes back in the JsonElement, which this method does
    /// not read.
    /// </summary>
    public async Task<JsonElement> PostWebhookSubscriptionsRotateSecretAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/webhook-subscriptions/{Uri.EscapeDataString(id)}/rotate-secret", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/webhook-subscriptions/{Uri.EscapeDataString(id)}/rotate-secret", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// POST to the test action on one subscription.
    /// </summary>
    public async Task<JsonElement> PostWebhookSubscriptionsTestAsync(string id, object? body = null, CancellationToken cancellationToken = default)
    {
        var request = body is null
            ? _client.CreateRequest<EmptyBody>(System.Net.Http.HttpMethod.Post, $"/api/v1/webhook-subscriptions/{Uri.EscapeDataString(id)}/test", new EmptyBody())
            : _client.CreateRequest<object>(System.Net.Http.HttpMethod.Post, $"/api/v1/webhook-subscriptions/{Uri.EscapeDataString(id)}/test", (object)body);
        return await _client.ExecuteRequestAsync<JsonElement>(request, cancellationToken);
    }

    /// <summary>
    /// Escapes everything outside the unreserved set (letters, digits, '-', '_', '.', '~'). A space
    /// becomes "%20", '&amp;' becomes "%26", '=' becomes "%3D", and non-ASCII text is
    /// percent-encoded as UTF-8, so "é" becomes "%C3%A9".
    /// </summary>
    private static string EncodeQuery(string value) => Uri.EscapeDataString(value);
    /// <summary>
    /// Invariant digits need no escaping, since digits and '-' are unreserved. For example, 1234567
    /// stays "1234567", with no group separator from the current culture.
    /// </summary>
    private static string EncodeQuery(long value) => value.ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// The "R" format round-trips the value, so 0.1 stays "0.1". Escaping is still needed for
    /// exponent forms, because 1e20 formats as "1E+20" and the '+' must be sent as "%2B".
    /// </summary>
    private static string EncodeQuery(double value) => Uri.EscapeDataString(value.ToString("R", CultureInfo.InvariantCulture));
    /// <summary>
    /// Returns fixed lowercase literals, so the output never depends on culture or on bool.ToString
    /// casing.
    /// </summary>
    private static string EncodeQuery(bool value) => value ? "true" : "false";

    /// <summary>
    /// Example: the pieces ["page=2", "limit=50"] on "/api/v1/brands" give
    /// "/api/v1/brands?page=2&amp;limit=50". This assumes the path holds no '?' of its own, which
    /// holds here because any '?' in an identifier has already been escaped.
    /// </summary>
    private static string WithQuery(string path, List<string> query)
        => query.Count == 0 ? path : $"{path}?{string.Join("&", query)}";

    /// <summary>
    /// Has no members, so an instance carries no data. It exists only to fill the body argument of
    /// CreateRequest&lt;EmptyBody&gt; when a caller passes a null body.
    /// </summary>
    private sealed class EmptyBody
    {
    }
}
