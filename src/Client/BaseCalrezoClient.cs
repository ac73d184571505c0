/*
 * Wraps an HttpClient so that typed service objects can call a JSON HTTP API with a bearer token,
 * per-endpoint circuit breaking, a cap on concurrent requests and status-specific exceptions. The
 * constructor validates the configuration, prepares the HttpClient and builds every service with a
 * reference back to this client. InitializeAsync must succeed before any Execute method runs,
 * because each one checks the initialized flag first. A request is built by CreateRequest and
 * handed to an Execute method, which checks the endpoint's circuit, copies the message into
 * RequestData, waits for a slot, sends it, turns error statuses into exceptions and deserializes
 * the body. Concurrent calls share the token, the circuit table, the semaphore and two Interlocked
 * counters.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;
using ObleNia.Authentication;
using ObleNia.Configuration;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Serialization;
using ObleNia.Services;

namespace ObleNia.Client;

public sealed class BaseCalrezoClient : IDisposable, IAsyncDisposable
{
    private readonly HttpClient _httpClient;
    private readonly CalrezoConfiguration _configuration;
    private readonly JsonSerializerOptions _jsonOptions;
    /// <summary>
    /// Caps in-flight requests at MaxConcurrentRequests; each Execute method takes one slot after
    /// its circuit check and returns it in finally, so extra callers queue instead of failing.
    /// </summary>
    private readonly SemaphoreSlim _rateLimiter;
    private readonly RequestExecutor _requestExecutor;
    private readonly ICalrezoLogger? _logger;
    private readonly IErrorParser _errorParser;
    private readonly IHealthMonitor _healthMonitor;
    private bool _disposed;
    /// <summary>
    /// Volatile because EnsureInitialized and QuickSetupAsync read it without taking
    /// _initializationLock, while InitializeAsync writes it under the lock.
    /// </summary>
    private volatile bool _initialized;
    private readonly SemaphoreSlim _initializationLock = new(1, 1);
    /// <summary>
    /// Bearer token for outgoing requests; InitializeAsync sets or replaces it, and it is read each
    /// time a request is converted or a multipart request is sent, so a replacement applies to
    /// requests made afterwards.
    /// </summary>
    private string? _authorizationToken;
    /// <summary>
    /// Written only by a successful InitializeAsync; EnsureInitialized compares it with the clock
    /// to decide whether to log a staleness message.
    /// </summary>
    private DateTime _lastHealthCheck = DateTime.MinValue;
    /// <summary>
    /// Updated through Interlocked and reported on dispose; _failedRequests counts error responses
    /// and wrapped multipart failures, but not calls rejected by an open circuit.
    /// </summary>
    private long _totalRequests;
    private long _failedRequests;
    /// <summary>
    /// One CircuitState per endpoint key, created only when that endpoint records its first
    /// failure; each entry is read and changed only under a lock on itself.
    /// </summary>
    private readonly ConcurrentDictionary<string, CircuitState> _circuitStates = new();

    public BaseCalrezoClient(CalrezoConfiguration configuration, HttpClient? httpClient = null)
    {
        _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));

        // Validation runs before anything is created or the supplied HttpClient is touched, so bad
        // settings throw without changing it.
        ValidateConfiguration(_configuration);

        _logger = configuration.Logger;
        // Only these four settings go into the log message; default headers and the other
        // configuration values are left out.
        _logger?.LogDebug("Initializing BaseCalrezoClient with configuration: {@Configuration}", 
            new { configuration.BaseUrl, configuration.TimeoutSeconds, configuration.MaxConcurrentRequests, configuration.RetryPolicy });

        _httpClient = httpClient ?? CreateDefaultHttpClient();
        // This also runs on a caller-supplied client, overwriting its BaseAddress, Timeout and
        // Accept header; HttpClient throws InvalidOperationException if BaseAddress or Timeout is
        // changed after it has sent a request, so a supplied client must not have been used yet.
        ConfigureHttpClient(_httpClient, configuration);
        // The initial and maximum counts are equal, so every slot starts free, and a Release
        // without a matching wait would throw SemaphoreFullException.
        _rateLimiter = new SemaphoreSlim(configuration.MaxConcurrentRequests, configuration.MaxConcurrentRequests);
        _jsonOptions = ClientSerialization.Options;
        _errorParser = new EnhancedErrorParser(_jsonOptions, _logger);
        _healthMonitor = new HealthMonitor(_logger);
        _requestExecutor = new RequestExecutor(_httpClient, _configuration, _logger);

        // Each service receives this instance, so whatever it sends through this client's internal
        // methods shares the same token, semaphore and circuit table.
        Products = new ProductService(this);
        Customers = new CustomerService(this);
        Branches = new BranchService(this);
        Orders = new OrderService(this);
        SkUs = new SkuService(this);
        Brands = new BrandService(this);
        Categories = new CategoryService(this);
        Generics = new GenericService(this);
        Integrations = new IntegrationService(this);
        Offers = new OfferService(this);
        Health = new HealthService(this);
        PublicApi = new PublicApiService(this);
        Queue = new QueueService(this);
        Auth = new AuthService(this);

        _logger?.LogInformation("BaseCalrezoClient initialized successfully");
    }

    /// <summary>
    /// Exposes the configured retry policy to other types in the assembly without exposing the
    /// configuration object.
    /// </summary>
    internal RetryPolicy RequestRetryPolicy => _configuration.RetryPolicy;

    public IProductService Products { get; }
    public ICustomerService Customers { get; }
    public IBranchService Branches { get; }
    public IOrderService Orders { get; }
    public ISkuService SkUs { get; }
    public IBrandService Brands { get; }
    public ICategoryService Categories { get; }
    public IGenericService Generics { get; }
    public IIntegrationService Integrations { get; }
    public IOfferService Offers { get; }
    public IPublicApiService PublicApi { get; }
    public IQueueService Queue { get; }
    public IHealthService Health { get; }
    public IAuthService Auth { get; }

    public async Task InitializeAsync(string jwtToken, CancellationToken cancellationToken = default)
    {
        // The token built from TimeoutSeconds and the caller's token replaces the caller's, so the
        // lock wait and the health check below both observe it; the using disposes it when the
        // method returns.
        using var deadline = RequestDeadline.Start(_configuration.TimeoutSeconds, cancellationToken);
        cancellationToken = deadline.Token;

        if (string.IsNullOrWhiteSpace(jwtToken))
        {
            throw new ArgumentException("JWT token cannot be null or empty", nameof(jwtToken));
        }

        // Re-checking _initialized under the lock makes concurrent callers initialize once. Later
        // callers with a well-formed token replace the token without initializing again.
        await _initializationLock.WaitAsync(cancellationToken);
        // The wait sits outside the try, so a cancelled wait never reaches the finally and never
        // releases a slot it did not take.
        try
        {
            if (_initialized)
            {
                // On a repeat call the format is checked before the token is stored, so an
                // ill-formed token leaves the current one in place.
                if (!IsValidJwtFormat(jwtToken))
                {
                    throw new CalrezoInitializationException("Invalid JWT token format");
                }

                _authorizationToken = jwtToken;
                _logger?.LogInformation("Client already initialized, token replaced");
                return;
            }

            _logger?.LogInformation("Starting client initialization");

            _authorizationToken = jwtToken;

            if (!IsValidJwtFormat(jwtToken))
            {
                throw new CalrezoInitializationException("Invalid JWT token format");
            }

            // PerformHealthCheckAsync turns its own non-cancellation errors into an unhealthy
            // result, so a failure arrives here as IsHealthy false rather than as an exception.
            var healthCheckResult = await PerformHealthCheckAsync(cancellationToken);
            if (!healthCheckResult.IsHealthy)
            {
                throw new CalrezoInitializationException(
                    $"API health check failed: {healthCheckResult.Status}. " +
                    $"Details: {healthCheckResult.Details}")
                {
                    FailedStep = "HealthCheck"
                };
            }

            // The flag is set only after the health check passes, so a failed attempt leaves the
            // client uninitialized and the next call runs the full path again; the monitor start
            // and the OnInitialized callback run only on the first success.
            _initialized = true;
            _lastHealthCheck = DateTime.UtcNow;
            
            _healthMonitor.Start();
            _configuration.OnInitialized?.Invoke();
            
            _logger?.LogInformation("Client initialization completed successfully");
        }
        catch (Exception ex) when (ex is not CalrezoInitializationException and not OperationCanceledException)
        {
            // Other exceptions, such as a failure thrown by the health monitor or the
            // OnInitialized callback, are wrapped with FailedStep "UnexpectedError";
            // initialization and cancellation exceptions propagate unchanged.
            _logger?.LogError(ex, "Unexpected error during client initialization");
            throw new CalrezoInitializationException(
                "Failed to initialize Calrezo client. See inner exception for details.", ex)
            {
                FailedStep = "UnexpectedError"
            };
        }
        finally
        {
            // Reached only after the lock was acquired, since the wait happens before the try.
            _initializationLock.Release();
        }
    }

    public async Task<QuickSetupResult> QuickSetupAsync(string jwtToken, CancellationToken cancellationToken = default)
    {
        // This unlocked read only decides whether to call InitializeAsync, which checks again
        // under its lock; when the client is already initialized, jwtToken is ignored and the
        // current token is kept.
        if (!_initialized)
        {
            // Initialization failures propagate to the caller, because this call sits outside the
            // try below that records errors on the result.
            await InitializeAsync(jwtToken, cancellationToken);
        }

        var result = new QuickSetupResult { StartedAt = DateTimeOffset.UtcNow };

        try
        {
            // Limit = 1 keeps each listing small because only the totals are used; both calls
            // start before either is awaited, so they run concurrently and each takes its own
            // concurrency slot.
            var productTask = Products.ListAsync(new ProductListRequest { Limit = 1 }, cancellationToken);
            var branchTask = Branches.ListAsync(new BranchListRequest { Limit = 1 }, cancellationToken);

            await Task.WhenAll(productTask, branchTask);

            // Result does not block here because WhenAll has already completed both tasks
            // successfully.
            result.ExistingProductCount = productTask.Result.TotalCount;
            result.ExistingBranchCount = branchTask.Result.Pagination.Total;
            // A zero total marks setup as needed; for example, 0 products and 12 branches give
            // NeedsProductSetup true and NeedsBranchSetup false.
            result.NeedsProductSetup = result.ExistingProductCount == 0;
            result.NeedsBranchSetup = result.ExistingBranchCount == 0;
            result.Success = true;
        }
        catch (Exception ex)
        {
            // A failure of either listing, including cancellation, is recorded on the result with
            // Success false instead of being thrown.
            _logger?.LogError(ex, "Error during quick setup check");
            result.Success = false;
            result.RecordError("QuickSetup", ex.Message, ex);
        }
        finally
        {
            // Both paths stamp CompletedAt, so CompletedAt minus StartedAt always gives the
            // duration of the check.
            result.CompletedAt = DateTimeOffset.UtcNow;
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal HttpRequestMessage CreateRequest(HttpMethod method, string path)
    {
        // Rejects null, empty or whitespace paths before PublicApiPaths.RequestUri builds the
        // request URI from the path.
        ValidatePath(path);
        return new HttpRequestMessage(method, PublicApiPaths.RequestUri(path));
    }

    internal HttpRequestMessage CreateRequest<TContent>(HttpMethod method, string path, TContent content)
    {
        ValidatePath(path);
        var request = new HttpRequestMessage(method, PublicApiPaths.RequestUri(path));
        // The body is serialized to UTF-8 bytes when the request is built, so serialization errors
        // appear here, before any slot wait or send.
        var bytes = JsonSerializer.SerializeToUtf8Bytes(content, _jsonOptions);
        request.Content = new BufferedJsonContent(bytes);
        return request;
    }

    internal HttpRequestMessage CreateAsyncPostRequest<TContent>(string path, TContent content)
    {
        var request = CreateRequest(HttpMethod.Post, path, content);
        // ConvertToRequestDataAsync copies this header into RequestData along with the request's
        // other headers, so it reaches the executor.
        request.Headers.TryAddWithoutValidation("X-Async", "true");
        return request;
    }

    internal async Task<TResponse> ExecuteRequestAsync<TResponse>(
        HttpRequestMessage request,
        CancellationToken cancellationToken = default)
    {
        // As in InitializeAsync, the deadline token replaces the caller's for every await below.
        using var deadline = RequestDeadline.Start(_configuration.TimeoutSeconds, cancellationToken);
        cancellationToken = deadline.Token;

        // The method takes ownership of the request and disposes it on every exit, including the
        // circuit-open throw below, so callers must not reuse it.
        using var ownedRequest = request;
        // EnsureInitialized runs before the counter, so calls on an uninitialized client are not
        // counted, while a circuit rejection after this point counts as a request but not as a
        // failure.
        EnsureInitialized();
        IncrementRequestCount();
        
        var sw = Stopwatch.StartNew();
        // The key drops the query string, so /api/v1/products?limit=1 and /api/v1/products share
        // one circuit.
        var endpoint = GetEndpointPath(request);
        var isSuccessful = false;

        if (!IsEndpointHealthy(endpoint))
        {
            throw new CalrezoServerException("Service temporarily unavailable due to repeated failures")
            {
                ServerDiagnostics = "Circuit breaker is open"
            };
        }

        // The request is copied into RequestData before a slot is taken, so buffering the body
        // does not hold a concurrency slot.
        var requestData = await ConvertToRequestDataAsync(request);

        await _rateLimiter.WaitAsync(cancellationToken);

        try
        {
            // Whatever the executor does, including any retries, happens while this call holds its
            // single slot.
            using var response = await _requestExecutor.ExecuteWithRetryAsync(requestData, cancellationToken);

            // When OrderFeedResponse recognises a not-modified reply for this path, it supplies
            // the value to return and the body is never read; this runs before the status check,
            // which would otherwise treat a 304 as an error because IsSuccessStatusCode covers
            // only 2xx.
            if (OrderFeedResponse.TryNotModified<TResponse>(response, requestData.Path, out var notModified))
            {
                RecordEndpointSuccess(endpoint);
                isSuccessful = true;
                return notModified;
            }

            // HandleErrorResponseAsync always throws, so the success bookkeeping below runs only
            // for 2xx replies, and the failure is recorded on the circuit before the error body is
            // parsed.
            if (!response.IsSuccessStatusCode)
            {
                IncrementFailureCount();
                RecordEndpointFailure(endpoint);
                await HandleErrorResponseAsync(response, cancellationToken);
            }

            // Success is recorded before the body is read, so a body that later fails to
            // deserialize still counts as a successful call for the circuit and the metrics.
            RecordEndpointSuccess(endpoint);
            isSuccessful = true;

            var responseContent = await ResponseContent.ReadAsync(response.Content, cancellationToken);

            // An empty or whitespace body yields default(TResponse), which is null for reference
            // types; this check comes before the JsonElement handling, so JsonElement callers also
            // get default here.
            if (string.IsNullOrWhiteSpace(responseContent))
            {
                _logger?.LogDebug("Empty response content, returning default value for type {Type}", typeof(TResponse).Name);
                return default!;
            }

            // For JsonElement results, TryWrapNonJson may wrap the body into an element based on
            // its media type; when it does, that element is returned without going through the
            // deserializer.
            if (typeof(TResponse) == typeof(JsonElement)
                && JsonElementCoercion.TryWrapNonJson(
                    responseContent,
                    response.Content.Headers.ContentType?.MediaType,
                    out var coerced))
            {
                return (TResponse)(object)coerced;
            }

            try
            {
                // A literal JSON null deserializes to null for reference types and is turned into
                // an exception rather than returned.
                var result = JsonSerializer.Deserialize<TResponse>(responseContent, _jsonOptions);
                if (result == null)
                {
                    throw new CalrezoSerializationException($"Deserialization returned null for type {typeof(TResponse).Name}")
                    {
                        TargetType = typeof(TResponse),
                        JsonContent = responseContent
                    };
                }
                return result;
            }
            catch (JsonException jsonEx)
            {
                // JsonElement callers never get a parse error: the unparsable text is wrapped
                // together with the parser's message and returned.
                if (typeof(TResponse) == typeof(JsonElement))
                {
                    return (TResponse)(object)JsonElementCoercion.WrapText(
                        responseContent,
                        response.Content.Headers.ContentType?.MediaType,
                        jsonEx.Message);
                }

                _logger?.LogError(jsonEx, "Failed to deserialize response content: {Content}", responseContent);
                throw new CalrezoSerializationException(
                    $"Failed to deserialize response to {typeof(TResponse).Name}. See inner exception for details.", jsonEx)
                {
                    TargetType = typeof(TResponse),
                    JsonContent = responseContent
                };
            }
        }
        finally
        {
            // Releasing in finally returns the slot on every path after a successful wait,
            // including thrown API exceptions.
            _rateLimiter.Release();
            sw.Stop();
            
            _logger?.LogDebug("Request to {Endpoint} completed in {ElapsedMs}ms", 
                endpoint, sw.ElapsedMilliseconds);
            
            // Failure is recorded whenever isSuccessful is still false, which covers error
            // responses and any exception thrown before the success point.
            _healthMonitor.RecordRequestMetrics(endpoint, sw.Elapsed, !isSuccessful);
        }
    }

    /// <summary>
    /// Returns (true, null) for 304, (false, null) for an empty body and (false, data) otherwise;
    /// unlike ExecuteRequestAsync, a literal JSON null body comes back as Data null without an
    /// exception.
    /// </summary>
    internal async Task<(bool NotModified, TResponse? Data)> ExecuteConditionalRequestAsync<TResponse>(
        HttpRequestMessage request,
        CancellationToken cancellationToken = default)
        where TResponse : class
    {
        using var deadline = RequestDeadline.Start(_configuration.TimeoutSeconds, cancellationToken);
        cancellationToken = deadline.Token;

        using var ownedRequest = request;
        EnsureInitialized();
        IncrementRequestCount();

        var sw = Stopwatch.StartNew();
        var endpoint = GetEndpointPath(request);
        var isSuccessful = false;

        if (!IsEndpointHealthy(endpoint))
        {
            throw new CalrezoServerException("Service temporarily unavailable due to repeated failures")
            {
                ServerDiagnostics = "Circuit breaker is open"
            };
        }

        var requestData = await ConvertToRequestDataAsync(request);

        await _rateLimiter.WaitAsync(cancellationToken);

        try
        {
            using var response = await _requestExecutor.ExecuteWithRetryAsync(requestData, cancellationToken);

            // 304 is checked before IsSuccessStatusCode, which is false for 3xx codes and would
            // send this reply down the error path.
            if (response.StatusCode == HttpStatusCode.NotModified)
            {
                RecordEndpointSuccess(endpoint);
                isSuccessful = true;
                return (true, null);
            }

            if (!response.IsSuccessStatusCode)
            {
                IncrementFailureCount();
                RecordEndpointFailure(endpoint);
                await HandleErrorResponseAsync(response, cancellationToken);
            }

            RecordEndpointSuccess(endpoint);
            isSuccessful = true;

            var json = await ResponseContent.ReadAsync(response.Content, cancellationToken);

            if (string.IsNullOrWhiteSpace(json))
            {
                return (false, null);
            }

            try
            {
                return (false, JsonSerializer.Deserialize<TResponse>(json, _jsonOptions));
            }
            catch (JsonException jsonEx)
            {
                throw new CalrezoSerializationException(
                    $"Failed to deserialize response to {typeof(TResponse).Name}. See inner exception for details.", jsonEx)
                {
                    TargetType = typeof(TResponse),
                    JsonContent = json
                };
            }
        }
        finally
        {
            _rateLimiter.Release();
            sw.Stop();
            _healthMonitor.RecordRequestMetrics(endpoint, sw.Elapsed, !isSuccessful);
        }
    }

    /// <summary>
    /// For calls whose response body is not needed: the content of a successful reply is never
    /// read, and unlike the typed overload no timing metrics are recorded.
    /// </summary>
    internal async Task ExecuteRequestAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken = default)
    {
        using var deadline = RequestDeadline.Start(_configuration.TimeoutSeconds, cancellationToken);
        cancellationToken = deadline.Token;

        using var ownedRequest = request;
        EnsureInitialized();
        IncrementRequestCount();

        var endpoint = GetEndpointPath(request);

        if (!IsEndpointHealthy(endpoint))
        {
            throw new CalrezoServerException("Service temporarily unavailable due to repeated failures")
            {
                ServerDiagnostics = "Circuit breaker is open"
            };
        }

        var requestData = await ConvertToRequestDataAsync(request);

        await _rateLimiter.WaitAsync(cancellationToken);

        try
        {
            using var response = await _requestExecutor.ExecuteWithRetryAsync(requestData, cancellationToken);

            if (!response.IsSuccessStatusCode)
            {
                IncrementFailureCount();
                RecordEndpointFailure(endpoint);
                await HandleErrorResponseAsync(response, cancellationToken);
            }

            RecordEndpointSuccess(endpoint);
        }
        finally
        {
            _rateLimiter.Release();
        }
    }

    /// <summary>
    /// Builds and sends a multipart request straight through HttpClient instead of RequestExecutor,
    /// so nothing here retries; the bearer token and default headers are added by hand, and the
    /// OnBeforeRequest and OnAfterResponse hooks run around the send.
    /// </summary>
    internal async Task<TResponse> ExecuteMultipartRequestAsync<TResponse>(
        HttpMethod method,
        string path,
        Action<MultipartFormDataContent> configureMultipart,
        CancellationToken cancellationToken = default)
    {
        using var deadline = RequestDeadline.Start(_configuration.TimeoutSeconds, cancellationToken);
        cancellationToken = deadline.Token;

        EnsureInitialized();
        IncrementRequestCount();
        ValidatePath(path);
        
        var sw = Stopwatch.StartNew();
        // The circuit key is the path as given, query string included, whereas the other methods
        // key on the query-free form from GetEndpointPath.
        var endpoint = path;
        var isSuccessful = false;

        if (!IsEndpointHealthy(endpoint))
        {
            throw new CalrezoServerException("Service temporarily unavailable due to repeated failures")
            {
                ServerDiagnostics = "Circuit breaker is open"
            };
        }

        await _rateLimiter.WaitAsync(cancellationToken);

        try
        {
            using var request = new HttpRequestMessage(method, PublicApiPaths.RequestUri(path));
            // The boundary ends in a new GUID in N format (32 hex digits), so each request gets
            // its own boundary.
            var boundary = $"----WebKitFormBoundary{Guid.NewGuid():N}";
            using var multipartContent = new MultipartFormDataContent(boundary);
            
            // The caller fills in the parts before the content is attached; an exception from the
            // callback is wrapped by the catch below.
            configureMultipart(multipartContent);
            request.Content = multipartContent;

            // The bearer token is set on every multipart call without the OmitsBearer check that
            // ConvertToRequestDataAsync applies.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _authorizationToken);

            foreach (var header in _configuration.DefaultHeaders)
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            _configuration.OnBeforeRequest?.Invoke(request);

            _logger?.LogDebug("Executing multipart request to {Endpoint}", endpoint);

            // HttpClient.Timeout, set from TimeoutSeconds, also applies to this send; a timeout
            // surfaces as TaskCanceledException, an OperationCanceledException, which the catch
            // below lets through unwrapped.
            using var response = await _httpClient.SendAsync(request, cancellationToken);

            _configuration.OnAfterResponse?.Invoke(response);

            if (!response.IsSuccessStatusCode)
            {
                IncrementFailureCount();
                RecordEndpointFailure(endpoint);
                await HandleErrorResponseAsync(response, cancellationToken);
            }

            RecordEndpointSuccess(endpoint);
            isSuccessful = true;

            var responseContent = await ResponseContent.ReadAsync(response.Content, cancellationToken);

            if (string.IsNullOrWhiteSpace(responseContent))
            {
                _logger?.LogDebug("Empty response content for multipart request, returning default value for type {Type}", typeof(TResponse).Name);
                return default!;
            }

            try
            {
                var result = JsonSerializer.Deserialize<TResponse>(responseContent, _jsonOptions);
                if (result == null)
                {
                    throw new CalrezoSerializationException($"Deserialization returned null for type {typeof(TResponse).Name}")
                    {
                        TargetType = typeof(TResponse),
                        JsonContent = responseContent
                    };
                }
                return result;
            }
            catch (JsonException jsonEx)
            {
                _logger?.LogError(jsonEx, "Failed to deserialize multipart response content: {Content}", responseContent);
                throw new CalrezoSerializationException(
                    $"Failed to deserialize response to {typeof(TResponse).Name}. See inner exception for details.", jsonEx)
                {
                    TargetType = typeof(TResponse),
                    JsonContent = responseContent
                };
            }
        }
        catch (Exception ex) when (ex is not CalrezoException and not OperationCanceledException)
        {
            // CalrezoException types from HandleErrorResponseAsync were already counted above, so
            // only other errors, such as HttpRequestException or a callback failure, are counted
            // and recorded here before being wrapped.
            IncrementFailureCount();
            RecordEndpointFailure(endpoint);
            
            _logger?.LogError(ex, "Unexpected error during multipart request execution");
            throw new CalrezoOperationException($"Multipart request to {endpoint} failed", ex)
            {
                OperationName = "ExecuteMultipartRequest"
            };
        }
        finally
        {
            _rateLimiter.Release();
            sw.Stop();
            
            _logger?.LogDebug("Multipart request to {Endpoint} completed in {ElapsedMs}ms, Success: {Success}", 
                endpoint, sw.ElapsedMilliseconds, isSuccessful);
            
            _healthMonitor.RecordRequestMetrics(endpoint, sw.Elapsed, !isSuccessful);
        }
    }

    /// <summary>
    /// Sends a request the caller has already built. It does not check or update circuit state,
    /// does not validate a path and does not dispose the request, so the caller keeps ownership of
    /// it.
    /// </summary>
    internal async Task<TResponse> ExecuteMultipartRequestAsync<TResponse>(
        HttpRequestMessage request,
        CancellationToken cancellationToken = default)
    {
        using var deadline = RequestDeadline.Start(_configuration.TimeoutSeconds, cancellationToken);
        cancellationToken = deadline.Token;

        EnsureInitialized();
        IncrementRequestCount();

        await _rateLimiter.WaitAsync(cancellationToken);

        try
        {
            // Assigning Authorization replaces any value the caller set, so the client's current
            // token is the one sent.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _authorizationToken);

            foreach (var header in _configuration.DefaultHeaders)
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            _configuration.OnBeforeRequest?.Invoke(request);

            using var response = await _httpClient.SendAsync(request, cancellationToken);

            _configuration.OnAfterResponse?.Invoke(response);

            if (!response.IsSuccessStatusCode)
            {
                IncrementFailureCount();
                await HandleErrorResponseAsync(response, cancellationToken);
            }

            var responseContent = await ResponseContent.ReadAsync(response.Content, cancellationToken);

            if (string.IsNullOrWhiteSpace(responseContent))
            {
                return default!;
            }

            var result = JsonSerializer.Deserialize<TResponse>(responseContent, _jsonOptions);
            if (result == null)
            {
                throw new CalrezoSerializationException(
                    $"Failed to deserialize response to {typeof(TResponse).Name}")
                {
                    TargetType = typeof(TResponse),
                    JsonContent = responseContent
                };
            }
            return result;
        }
        finally
        {
            _rateLimiter.Release();
        }
    }

    /// <summary>
    /// Always ends by throwing: it reads the error body, has the parser build an ErrorInfo, passes
    /// text such as "API Error 404: Not found" to OnError, then throws the mapped exception.
    /// </summary>
    private async Task HandleErrorResponseAsync(
        HttpResponseMessage response,
        CancellationToken cancellationToken)
    {
        var content = await ResponseContent.ReadAsync(response.Content, cancellationToken);
        _logger?.LogDebug("API error response - Status: {StatusCode}, Content: {Content}", 
            (int)response.StatusCode, content);

        var errorInfo = await _errorParser.ParseErrorResponseAsync(content, response.StatusCode, cancellationToken);

        _logger?.LogError("API request failed: {ErrorMessage}", errorInfo.Message);
        _configuration.OnError?.Invoke($"API Error {(int)response.StatusCode}: {errorInfo.Message}");

        throw CreateExceptionFromErrorInfo(response.StatusCode, errorInfo, response);
    }

    private Exception CreateExceptionFromErrorInfo(
        HttpStatusCode statusCode,
        ErrorInfo errorInfo,
        HttpResponseMessage response)
    {
        // Validation errors are converted once and passed only to the exceptions for 400, 409 and
        // 422.
        var validationErrors = errorInfo.ValidationErrors.Select(e => new ValidationError(e.Field, e.Message, e.Code)
        {
            AttemptedValue = e.AttemptedValue,
            Severity = e.Severity
        }).ToList();

        // 400 and 422 both become CalrezoValidationException, but only 422 carries the RequestId.
        // Only 500, 502, 503 and 504 become CalrezoServerException; another code such as 501, or a
        // 3xx that reaches here, falls through to the generic CalrezoApiException.
        return statusCode switch
        {
            HttpStatusCode.BadRequest => new CalrezoValidationException(
                errorInfo.Message,
                validationErrors),

            HttpStatusCode.Unauthorized => new CalrezoAuthenticationException(errorInfo.Message)
            {
                AuthScheme = response.Headers.WwwAuthenticate.FirstOrDefault()?.Scheme
            },

            HttpStatusCode.Forbidden => new CalrezoAuthorizationException(errorInfo.Message)
            {
                RequiredPermission = errorInfo.RequiredPermission
            },

            HttpStatusCode.NotFound => new CalrezoNotFoundException(
                errorInfo.ResourceType,
                errorInfo.ResourceId)
            {
                RequestId = errorInfo.RequestId
            },

            HttpStatusCode.Conflict => new CalrezoConflictException(
                errorInfo.Message,
                validationErrors)
            {
                ConflictType = errorInfo.ConflictType,
                RequestId = errorInfo.RequestId
            },

            HttpStatusCode.UnprocessableEntity => new CalrezoValidationException(
                errorInfo.Message,
                validationErrors)
            {
                RequestId = errorInfo.RequestId
            },

            HttpStatusCode.TooManyRequests => new CalrezoRateLimitException(
                errorInfo.Message,
                GetRetryAfterDuration(response))
            {
                RemainingRequests = errorInfo.RemainingRequests,
                RequestId = errorInfo.RequestId
            },

            HttpStatusCode.InternalServerError or
            HttpStatusCode.BadGateway or
            HttpStatusCode.ServiceUnavailable or
            HttpStatusCode.GatewayTimeout => new CalrezoServerException(
                errorInfo.Message,
                statusCode)
            {
                ServerDiagnostics = errorInfo.ServerDiagnostics,
                RequestId = errorInfo.RequestId
            },

            _ => new CalrezoApiException(errorInfo.Message, statusCode, errorInfo.RequestId)
            {
                ErrorCode = errorInfo.ErrorCode,
                Details = errorInfo.Details
            }
        };
    }

    /// <summary>
    /// Endpoints with no entry count as healthy. An open circuit rejects calls until more than one
    /// minute has passed since its last failure; the first check after that moves it to HalfOpen
    /// with SuccessCount reset, so a call 61 seconds after the last failure is let through while a
    /// call at 59 seconds is rejected.
    /// </summary>
    private bool IsEndpointHealthy(string endpoint)
    {
        if (!_circuitStates.TryGetValue(endpoint, out var state))
        {
            return true;
        }

        lock (state)
        {
            // HalfOpen and Closed both admit calls, so while the circuit is half-open every
            // concurrent caller is let through, not just one probe.
            if (state.State == CircuitBreakerState.Open)
            {
                if (DateTime.UtcNow - state.LastFailureTime > TimeSpan.FromMinutes(1))
                {
                    state.State = CircuitBreakerState.HalfOpen;
                    state.SuccessCount = 0;
                    return true;
                }
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// In Closed state a success clears FailureCount, so failures must pile up without an
    /// intervening success to open the circuit. Successes recorded while still Open also raise
    /// SuccessCount, but IsEndpointHealthy resets it to zero on entering HalfOpen, and three
    /// successes there close the circuit.
    /// </summary>
    private void RecordEndpointSuccess(string endpoint)
    {
        if (!_circuitStates.TryGetValue(endpoint, out var state))
        {
            return;
        }

        lock (state)
        {
            if (state.State == CircuitBreakerState.Closed)
            {
                state.FailureCount = 0;
                return;
            }

            state.SuccessCount++;
            if (state.State == CircuitBreakerState.HalfOpen && state.SuccessCount >= 3)
            {
                state.State = CircuitBreakerState.Closed;
                state.FailureCount = 0;
                _logger?.LogInformation("Circuit breaker for {Endpoint} is now closed", endpoint);
            }
        }
    }

    /// <summary>
    /// FailureCount has no time window and is not reset on entering HalfOpen, so one failure during
    /// HalfOpen pushes it past five again, reopens the circuit and restarts the one-minute wait.
    /// For example, four failures followed by a success leave the count at zero, while five
    /// failures in a row open the circuit.
    /// </summary>
    private void RecordEndpointFailure(string endpoint)
    {
        var state = _circuitStates.GetOrAdd(endpoint, _ => new CircuitState());

        lock (state)
        {
            state.FailureCount++;
            state.LastFailureTime = DateTime.UtcNow;

            if (state.FailureCount >= 5)
            {
                state.State = CircuitBreakerState.Open;
                _logger?.LogWarning("Circuit breaker for {Endpoint} is now open", endpoint);
            }
        }
    }

    /// <summary>
    /// Headers are layered in order: configured defaults, then request headers, then content
    /// headers, with later keys overwriting earlier ones, and multi-valued headers joined with
    /// commas. Paths that PublicApiPaths.OmitsBearer selects get a null token.
    /// </summary>
    private async Task<RequestData> ConvertToRequestDataAsync(HttpRequestMessage request)
    {
        var requestData = new RequestData
        {
            Method = request.Method,
            Path = GetRequestPath(request),
            Headers = new Dictionary<string, string>(_configuration.DefaultHeaders),
            AuthorizationToken = PublicApiPaths.OmitsBearer(GetRequestPath(request))
                ? null
                : _authorizationToken
        };

        foreach (var header in request.Headers)
        {
            requestData.Headers[header.Key] = string.Join(",", header.Value);
        }

        if (request.Content != null)
        {
            // The body is read into RequestData here because the HttpRequestMessage is disposed
            // when the calling Execute method returns, and RequestData is what the executor
            // receives.
            requestData.Content = await BufferedJsonContent
                .ReadForRetryAsync(request.Content)
                .ConfigureAwait(false);

            foreach (var header in request.Content.Headers)
            {
                requestData.Headers[header.Key] = string.Join(",", header.Value);
            }
        }

        return requestData;
    }

    /// <summary>
    /// Absolute URIs yield their full text and relative ones their original string, so the query
    /// string is kept here, unlike in GetEndpointPath.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private string GetRequestPath(HttpRequestMessage request)
    {
        if (request.RequestUri == null)
            throw new InvalidOperationException("Request URI is null");
        
        return request.RequestUri.IsAbsoluteUri 
            ? request.RequestUri.ToString() 
            : request.RequestUri.OriginalString;
    }

    /// <summary>
    /// Uses ExecuteAsync outside the semaphore and the circuit table. HTTP and parse problems do
    /// not throw: a non-2xx status, an empty body, any status other than exactly "healthy" or any
    /// non-cancellation exception each produce an unhealthy result, with the body or the exception
    /// message as Details. The comparison is case-sensitive, so "Healthy" counts as unhealthy.
    /// </summary>
    private async Task<HealthCheckResult> PerformHealthCheckAsync(CancellationToken cancellationToken)
    {
        using var deadline = RequestDeadline.Start(_configuration.TimeoutSeconds, cancellationToken);
        cancellationToken = deadline.Token;

        try
        {
            var requestData = new RequestData
            {
                Method = HttpMethod.Get,
                Path = "/api/v1/health",
                Headers = new Dictionary<string, string>(_configuration.DefaultHeaders)
            };

            using var response = await _requestExecutor.ExecuteAsync(requestData, cancellationToken);

            if (!response.IsSuccessStatusCode)
            {
                var responseContent = await ResponseContent.ReadAsync(response.Content, cancellationToken);
                return new HealthCheckResult
                {
                    IsHealthy = false,
                    Status = $"Unhealthy (HTTP {(int)response.StatusCode})",
                    Details = responseContent
                };
            }

            var content = await ResponseContent.ReadAsync(response.Content, cancellationToken);
            if (string.IsNullOrWhiteSpace(content))
            {
                return new HealthCheckResult
                {
                    IsHealthy = false,
                    Status = $"Unhealthy (HTTP {(int)response.StatusCode})",
                    Details = content
                };
            }

            var healthResponse = JsonSerializer.Deserialize<HealthResponse>(content, _jsonOptions);

            return new HealthCheckResult
            {
                IsHealthy = healthResponse?.Status == "healthy",
                Status = healthResponse?.Status ?? "unknown",
                Details = content
            };
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            _logger?.LogError(ex, "Health check failed with exception");
            return new HealthCheckResult
            {
                IsHealthy = false,
                Status = "Error",
                Details = ex.Message
            };
        }
    }

    /// <summary>
    /// Outcome of PerformHealthCheckAsync; when IsHealthy is false, InitializeAsync puts Status and
    /// Details into its exception message.
    /// </summary>
    private sealed class HealthCheckResult
    {
        public bool IsHealthy { get; init; }
        public string Status { get; init; } = string.Empty;
        public string Details { get; init; } = string.Empty;
    }

    /// <summary>
    /// Used only when no HttpClient is supplied. Pooled connections close after five minutes of
    /// life or two minutes idle, with at most 100 per server; gzip, deflate and Brotli responses
    /// are decompressed automatically; requests default to HTTP/1.1, and RequestVersionOrLower
    /// allows falling back to a lower version.
    /// </summary>
    private static HttpClient CreateDefaultHttpClient()
    {
        var handler = new SocketsHttpHandler
        {
            PooledConnectionLifetime = TimeSpan.FromMinutes(5),
            PooledConnectionIdleTimeout = TimeSpan.FromMinutes(2),
            MaxConnectionsPerServer = 100,
            EnableMultipleHttp2Connections = false,
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate | DecompressionMethods.Brotli
        };

        return new HttpClient(handler)
        {
            DefaultRequestVersion = HttpVersion.Version11,
            DefaultVersionPolicy = HttpVersionPolicy.RequestVersionOrLower
        };
    }

    private void ConfigureHttpClient(HttpClient httpClient, CalrezoConfiguration configuration)
    {
        // BaseAddress lets relative request URIs resolve against BaseUrl, and Timeout takes the
        // same TimeoutSeconds value used for the request deadlines.
        httpClient.BaseAddress = new Uri(configuration.BaseUrl);
        httpClient.Timeout = TimeSpan.FromSeconds(configuration.TimeoutSeconds);
        // Accept is cleared first so only application/json is sent, even if a supplied client
        // already had its own Accept values.
        httpClient.DefaultRequestHeaders.Accept.Clear();
        httpClient.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue("application/json"));
        httpClient.DefaultRequestHeaders.Add("User-Agent", "ObleNia/0.4.0");

        // Default headers are placed on the HttpClient here and are also copied into each
        // RequestData and each multipart request.
        foreach (var header in configuration.DefaultHeaders)
        {
            httpClient.DefaultRequestHeaders.TryAddWithoutValidation(header.Key, header.Value);
        }
    }

    private static void ValidateConfiguration(CalrezoConfiguration configuration)
    {
        if (string.IsNullOrWhiteSpace(configuration.BaseUrl))
        {
            throw new ArgumentException("BaseUrl cannot be empty", nameof(configuration));
        }

        if (!Uri.TryCreate(configuration.BaseUrl, UriKind.Absolute, out var uri) ||
            (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
        {
            throw new ArgumentException("BaseUrl must be a valid HTTP(S) URL", nameof(configuration));
        }

        if (configuration.TimeoutSeconds <= 0)
        {
            throw new ArgumentException("TimeoutSeconds must be positive", nameof(configuration));
        }

        if (configuration.MaxConcurrentRequests <= 0)
        {
            throw new ArgumentException("MaxConcurrentRequests must be positive", nameof(configuration));
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void ValidatePath(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            throw new ArgumentException("Request path cannot be empty", nameof(path));
        }
    }

    /// <summary>
    /// Throws until InitializeAsync has succeeded. Because _lastHealthCheck is set only during
    /// initialization, every request made more than five minutes after it logs the staleness
    /// message, and nothing here refreshes the timestamp.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void EnsureInitialized()
    {
        if (!_initialized)
        {
            throw new InvalidOperationException(
                "Client is not initialized. Call InitializeAsync before making API requests.");
        }

        if (DateTime.UtcNow - _lastHealthCheck > TimeSpan.FromMinutes(5))
        {
            _logger?.LogDebug("Health check is stale, consider refreshing");
        }
    }

    /// <summary>
    /// Produces the circuit and metrics key: the absolute path for absolute URIs, the text before
    /// the first '?' for relative ones, or "unknown" when there is no URI; for example,
    /// "/api/v1/orders?page=2" becomes "/api/v1/orders".
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private string GetEndpointPath(HttpRequestMessage request)
    {
        if (request.RequestUri == null)
            return "unknown";
        
        try
        {
            return request.RequestUri.IsAbsoluteUri 
                ? request.RequestUri.AbsolutePath 
                : request.RequestUri.OriginalString.Split('?')[0];
        }
        catch (Exception ex)
        {
            _logger?.LogWarning("Failed to extract endpoint path from request URI: {Error}", ex.Message);
            return request.RequestUri?.OriginalString ?? "unknown";
        }
    }

    /// <summary>
    /// Checks shape only by counting dot-separated segments: "a.b.c" and even "a..b" pass because
    /// each splits into three parts, while "a.b" and four-part strings fail; the token is never
    /// decoded.
    /// </summary>
    private static bool IsValidJwtFormat(string token)
    {
        if (string.IsNullOrWhiteSpace(token))
            return false;
    
        var parts = token.Split('.');
        return parts.Length == 3;
    }

    /// <summary>
    /// Falls back to 60 seconds when Retry-After is missing, carries neither a delta nor a date, or
    /// names a time already past; "Retry-After: 120" yields 120 seconds.
    /// </summary>
    private static TimeSpan GetRetryAfterDuration(HttpResponseMessage response)
    {
        if (response.Headers.RetryAfter == null)
        {
            return TimeSpan.FromSeconds(60);
        }
    
        if (response.Headers.RetryAfter.Delta.HasValue)
        {
            return response.Headers.RetryAfter.Delta.Value;
        }
    
        if (response.Headers.RetryAfter.Date.HasValue)
        {
            var retryAfter = response.Headers.RetryAfter.Date.Value - DateTimeOffset.UtcNow;
            return retryAfter > TimeSpan.Zero ? retryAfter : TimeSpan.FromSeconds(60);
        }
    
        return TimeSpan.FromSeconds(60);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void IncrementRequestCount()
    {
        // Interlocked keeps increments from concurrent requests from being lost.
        Interlocked.Increment(ref _totalRequests);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void IncrementFailureCount()
    {
        Interlocked.Increment(ref _failedRequests);
    }

    /// <summary>
    /// Stops the health monitor and disposes both semaphores; the HttpClient is disposed only when
    /// DisposeHttpClient is set, and that setting applies to a supplied client too. Once _disposed
    /// is set, later calls return at once.
    /// </summary>
    public void Dispose()
    {
        if (_disposed) return;
        
        _logger?.LogInformation("Disposing BaseCalrezoClient");
        
        _healthMonitor.Stop();
        _rateLimiter.Dispose();
        _initializationLock.Dispose();
        
        if (_configuration.DisposeHttpClient)
        {
            _httpClient.Dispose();
        }
        
        _disposed = true;
        
        _logger?.LogInformation("BaseCalrezoClient disposed. Total requests: {TotalRequests}, Failed: {FailedRequests}", 
            _totalRequests, _failedRequests);
    }

    /// <summary>
    /// Runs the synchronous Dispose and returns an already completed ValueTask, since nothing here
    /// needs to be awaited.
    /// </summary>
    public ValueTask DisposeAsync()
    {
        Dispose();
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Mutable per-endpoint breaker state, shared by reference through the dictionary; callers lock
    /// on the instance itself before reading or changing it.
    /// </summary>
    private class CircuitState
    {
        public CircuitBreakerState State { get; set; } = CircuitBreakerState.Closed;
        public int FailureCount { get; set; }
        public int SuccessCount { get; set; }
        public DateTime LastFailureTime { get; set; }
    }

    /// <summary>
    /// Closed admits calls and counts failures; Open rejects calls; HalfOpen admits calls until
    /// three successes close the circuit or one failure reopens it.
    /// </summary>
    private enum CircuitBreakerState
    {
        Closed,
        Open,
        HalfOpen
    }
}
