/*
 * Sends branch requests to /api/v1/branches for get, list, paged enumeration, nearby search and
 * delete, and for create and update with either a JSON body or multipart form data that carries
 * image files. Each public operation checks disposal, validates input, starts a tracing activity
 * and holds one of ten semaphore slots while its HTTP call runs. Failures are counted, logged,
 * marked on the activity and passed through EnhanceException. Create and update release their slot
 * before calling GetByIvIdAsync to return the stored record, so they take two slots one after the
 * other, never nested. ListAllAsync and FindNearbyAsync are built on ListAsync.
 */
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;

namespace ObleNia.Services;

/// <summary>
///     Ultra-robust implementation of branch service with multipart form data support.
///     Updated for native multipart format with inline image uploads.
/// </summary>
internal sealed class BranchService : IBranchService
{
    /// <summary>
    /// Size of the shared semaphore: at most this many HTTP calls from one instance are in flight
    /// at once, and further callers wait in WaitAsync.
    /// </summary>
    private const int MaxConcurrentOperations = 10;
    /// <summary>
    /// 10 * 1024 * 1024 = 10,485,760 bytes, compared with each stream's Length in AddFileField; the
    /// error message divides it back down to print 10.
    /// </summary>
    private const int MaxFileSize = 10 * 1024 * 1024; // 10MB
    /// <summary>
    /// ValidateMultipartRequest checks only the Photos list against this; the hero and banner
    /// images are not counted toward it.
    /// </summary>
    private const int MaxPhotos = 20;

    /// <summary>
    /// Only Dispose locks on this object, so its double check runs the teardown once even when two
    /// threads call it together.
    /// </summary>
    private readonly object _disposeLock = new();
    private readonly ObleNia.Client.BaseCalrezoClient _client;
    private readonly ICalrezoLogger<BranchService>? _logger;
    private readonly JsonSerializerOptions _jsonOptions;
    /// <summary>
    /// Every WaitAsync must be paired with exactly one Release in a finally; a missed release
    /// leaves one slot fewer, and after ten every call blocks.
    /// </summary>
    private readonly SemaphoreSlim _operationLimiter;
    /// <summary>
    /// StartActivity on this source returns null when no listener samples it, which is why each use
    /// of an activity is null-conditional.
    /// </summary>
    private readonly System.Diagnostics.ActivitySource _activitySource;
    
    // Metrics
    private long _totalOperations;
    /// <summary>
    /// These counters change only through Interlocked in RecordSuccess and RecordFailure; the total
    /// is raised by both, so it equals success plus failed.
    /// </summary>
    private long _successfulOperations;
    private long _failedOperations;
    /// <summary>
    /// Volatile so that the unlocked checks in Dispose and ThrowIfDisposed see a value set on
    /// another thread; it is set last, after the resources are disposed.
    /// </summary>
    private volatile bool _disposed;

    public BranchService(ObleNia.Client.BaseCalrezoClient client, ICalrezoLogger<BranchService>? logger = null)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
        _logger = logger;
        // The initial and maximum counts are both 10, so a Release without a matching Wait throws
        // SemaphoreFullException instead of growing the limit.
        _operationLimiter = new SemaphoreSlim(MaxConcurrentOperations, MaxConcurrentOperations);
        _activitySource = new System.Diagnostics.ActivitySource("ObleNia.BranchService");

        // These options serialize only the nested JSON fields of multipart bodies; JSON bodies are
        // handed to the client's CreateRequest as objects.
        _jsonOptions = CreateJsonOptions();

        _logger?.LogInformation("BranchService initialized with multipart-only mode");
    }

    /// <inheritdoc />
    public async Task<BranchResponse> GetByIvIdAsync(string ivId, CancellationToken cancellationToken = default)
    {
        // Disposal and argument checks run before a slot is taken, so bad input throws
        // ArgumentException directly and is not counted as a failure.
        ThrowIfDisposed();
        ValidateIvId(ivId);

        using var activity = StartActivity(nameof(GetByIvIdAsync));
        activity?.SetTag("branch.iv_id", ivId);

        // The wait sits outside the try, so a cancellation while waiting skips the catch and the
        // finally: no failure is recorded and no slot that was never taken is released.
        await _operationLimiter.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // Escaping keeps the id in one path segment; for example "a/b" becomes "a%2Fb".
            var escapedId = Uri.EscapeDataString(ivId);
            var request = _client.CreateRequest(HttpMethod.Get, $"/api/v1/branches/{escapedId}");
            var result = await _client.ExecuteRequestAsync<BranchResponse>(request, cancellationToken).ConfigureAwait(false);

            RecordSuccess();
            return result;
        }
        catch (Exception ex)
        {
            RecordFailure();
            activity?.SetStatus(System.Diagnostics.ActivityStatusCode.Error, ex.Message);
            _logger?.LogError(ex, "Failed to get branch {BranchId}", ivId);
            // Exceptions already of type CalrezoException are rethrown as they are; any other
            // type is wrapped with the operation name and branch id.
            throw EnhanceException(ex, nameof(GetByIvIdAsync), ivId);
        }
        finally
        {
            // Runs on success, failure and cancellation of the request alike, after the catch has
            // already built the exception it throws.
            _operationLimiter.Release();
        }
    }

    /// <inheritdoc />
    public async Task DeleteAsync(string ivId, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();
        ValidateIvId(ivId);

        using var activity = StartActivity(nameof(DeleteAsync));
        activity?.SetTag("branch.iv_id", ivId);

        await _operationLimiter.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            var escapedId = Uri.EscapeDataString(ivId);
            var request = _client.CreateRequest(HttpMethod.Delete, $"/api/v1/branches/{escapedId}");
            // This overload returns no typed result, so the response body is not deserialized.
            await _client.ExecuteRequestAsync(request, cancellationToken).ConfigureAwait(false);

            RecordSuccess();
            _logger?.LogInformation("Successfully deleted branch {BranchId}", ivId);
        }
        catch (Exception ex)
        {
            RecordFailure();
            activity?.SetStatus(System.Diagnostics.ActivityStatusCode.Error, ex.Message);
            _logger?.LogError(ex, "Failed to delete branch {BranchId}", ivId);
            throw EnhanceException(ex, nameof(DeleteAsync), ivId);
        }
        finally
        {
            _operationLimiter.Release();
        }
    }

    public void Dispose()
    {
        // The unlocked fast path lets repeated calls return without taking the lock.
        if (_disposed)
        {
            return;
        }

        lock (_disposeLock)
        {
            // A thread that waited on the lock while another disposed sees the flag here and
            // returns.
            if (_disposed)
            {
                return;
            }

            _operationLimiter.Dispose();
            _activitySource.Dispose();

            // The counters are read without Interlocked, so the logged numbers are a snapshot.
            _logger?.LogInformation("BranchService disposed. Operations - Total: {Total}, Success: {Success}, Failed: {Failed}",
                _totalOperations, _successfulOperations, _failedOperations);

            // If either Dispose above throws, the flag stays false and a later call tries the
            // teardown again.
            _disposed = true;
        }
    }

    /// <inheritdoc />
    public async Task<BranchResponse> CreateAsync(BranchRequest request, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();
        ArgumentNullException.ThrowIfNull(request);
        
        using var activity = StartActivity(nameof(CreateAsync));
        activity?.SetTag("branch.iv_id", request.IvId);
        _logger?.LogDebug("Creating branch {BranchId} with a JSON body", request.IvId);

        try
        {
            // Unlike GetByIvIdAsync, this wait is inside the outer try, so a cancellation while
            // waiting is counted as a failure and passed through EnhanceException.
            await _operationLimiter.WaitAsync(cancellationToken).ConfigureAwait(false);
            BranchCreateResponse result;
            try
            {
                var httpRequest = _client.CreateRequest(HttpMethod.Post, "/api/v1/branches", request);
                result = await _client.ExecuteRequestAsync<BranchCreateResponse>(httpRequest, cancellationToken).ConfigureAwait(false);
                RecordSuccess();
            }
            finally
            {
                _operationLimiter.Release();
            }

            // Runs after the slot is released and takes its own. The id the server returns wins:
            // with a request "B1" and a response IvId "b1", "b1" is fetched; with a null or blank
            // response id, "B1" is fetched.
            return await GetByIvIdAsync(ResolveCreatedIvId(result, request.IvId), cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            RecordFailure();
            activity?.SetStatus(System.Diagnostics.ActivityStatusCode.Error, ex.Message);
            _logger?.LogError(ex, "Failed to create branch {BranchId}", request.IvId);
            throw EnhanceException(ex, nameof(CreateAsync), request.IvId);
        }
    }

    /// <inheritdoc />
    public async Task<BranchResponse> CreateWithImagesAsync(
        BranchMultipartRequest request,
        CancellationToken cancellationToken = default)
    {
        // Validation runs before the activity starts; for create, ValidateMultipartRequest
        // requires a location, and all errors are collected into one CalrezoValidationException.
        ThrowIfDisposed();
        ArgumentNullException.ThrowIfNull(request);
        
        // Validate request
        ValidateMultipartRequest(request);

        using var activity = StartActivity(nameof(CreateWithImagesAsync));
        activity?.SetTag("branch.iv_id", request.IvId);
        activity?.SetTag("branch.has_images", HasImages(request));

        _logger?.LogDebug("Creating branch {BranchId} with {ImageCount} images using native multipart format",
            request.IvId, CountImages(request));

        try
        {
            // The helper takes the slot, records the success and fetches the stored record; an
            // exception from any of these steps reaches the catch below.
            return await ExecuteCreateWithResilienceAsync(request, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            RecordFailure();
            activity?.SetStatus(System.Diagnostics.ActivityStatusCode.Error, ex.Message);
            _logger?.LogError(ex, "Failed to create branch {BranchId} with images", request.IvId);
            throw EnhanceException(ex, nameof(CreateWithImagesAsync), request.IvId);
        }
    }

    /// <inheritdoc />
    public async Task<BranchResponse> UpdateAsync(string ivId, BranchRequest request, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();
        ValidateIvId(ivId);
        ArgumentNullException.ThrowIfNull(request);

        using var activity = StartActivity(nameof(UpdateAsync));
        activity?.SetTag("branch.iv_id", ivId);
        _logger?.LogDebug("Updating branch {BranchId} with a JSON body", ivId);

        // This changes the caller's request object: a blank IvId is filled with the path id before
        // the body is sent.
        if (string.IsNullOrWhiteSpace(request.IvId))
        {
            request.IvId = ivId;
        }

        // The PUT always targets the path id, but the follow-up GET uses the body id; with path
        // "B1" and body "B2" it sends PUT /branches/B1 and then GET /branches/B2.
        var finalIvId = request.IvId;

        try
        {
            await _operationLimiter.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                var httpRequest = _client.CreateRequest(
                    HttpMethod.Put,
                    $"/api/v1/branches/{Uri.EscapeDataString(ivId)}",
                    request);

                // The update response is deserialized but discarded; the returned value comes from
                // the GET that follows.
                await _client.ExecuteRequestAsync<BranchUpdateResponse>(
                    httpRequest,
                    cancellationToken).ConfigureAwait(false);

                RecordSuccess();
            }
            finally
            {
                _operationLimiter.Release();
            }

            // Fetch fresh copy outside limiter to avoid nested slot acquisition
            return await GetByIvIdAsync(finalIvId, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            RecordFailure();
            activity?.SetStatus(System.Diagnostics.ActivityStatusCode.Error, ex.Message);
            _logger?.LogError(ex, "Failed to update branch {BranchId}", ivId);
            throw EnhanceException(ex, nameof(UpdateAsync), ivId);
        }
    }

    /// <inheritdoc />
    public async Task<BranchResponse> UpdateWithImagesAsync(
        string ivId,
        BranchMultipartRequest request,
        CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();
        ValidateIvId(ivId);
        ArgumentNullException.ThrowIfNull(request);

        // Ensure IV ID matches
        if (string.IsNullOrWhiteSpace(request.IvId))
        {
            // Filling the id before validation lets a request with a blank IvId pass the
            // required-id check.
            request.IvId = ivId;
        }

        // Passing false drops the location requirement for updates; a location that is present is
        // still range-checked.
        ValidateMultipartRequest(request, false);

        using var activity = StartActivity(nameof(UpdateWithImagesAsync));
        activity?.SetTag("branch.iv_id", ivId);
        activity?.SetTag("branch.has_images", HasImages(request));

        _logger?.LogDebug("Updating branch {BranchId} with {ImageCount} images using native multipart format",
            ivId, CountImages(request));

        try
        {
            return await ExecuteUpdateWithResilienceAsync(ivId, request, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            RecordFailure();
            activity?.SetStatus(System.Diagnostics.ActivityStatusCode.Error, ex.Message);
            _logger?.LogError(ex, "Failed to update branch {BranchId} with images", ivId);
            throw EnhanceException(ex, nameof(UpdateWithImagesAsync), ivId);
        }
    }

    /// <inheritdoc />
    public async Task<BranchListResponse> ListAsync(BranchListRequest request, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();
        ArgumentNullException.ThrowIfNull(request);
        // Throws CalrezoValidationException before any slot is taken, so an invalid page or limit
        // is neither counted nor logged.
        ValidateListRequest(request);

        using var activity = StartActivity(nameof(ListAsync));
        activity?.SetTag("branch.page", request.Page);
        activity?.SetTag("branch.limit", request.Limit);

        await _operationLimiter.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // Always produces a non-empty query string that starts with "?", since page, limit and
            // sort are always included.
            var queryString = BuildQueryString(request);
            var httpRequest = _client.CreateRequest(HttpMethod.Get, $"/api/v1/branches{queryString}");
            var result = await _client.ExecuteRequestAsync<BranchListResponse>(httpRequest, cancellationToken).ConfigureAwait(false);

            RecordSuccess();
            _logger?.LogDebug("Listed branches. Page: {Page}/{TotalPages}, Count: {Count}",
                request.Page, result.Pagination.TotalPages, result.Branches.Count);

            return result;
        }
        catch (Exception ex)
        {
            RecordFailure();
            activity?.SetStatus(System.Diagnostics.ActivityStatusCode.Error, ex.Message);
            _logger?.LogError(ex, "Failed to list branches");
            // A null branch id makes EnhanceException leave out the " for branch" part of its
            // message.
            throw EnhanceException(ex, nameof(ListAsync), null);
        }
        finally
        {
            _operationLimiter.Release();
        }
    }

    /// <inheritdoc />
    public async IAsyncEnumerable<BranchResponse> ListAllAsync(
        BranchListRequest? request = null,
        [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // In an async iterator this check, like the rest of the body, runs only when enumeration
        // starts, not when ListAllAsync is called.
        ThrowIfDisposed();

        // The caller's request object is reused, and its Page is overwritten on every pass.
        request ??= new BranchListRequest();
        // Paging always starts at 1, whatever Page the request had.
        var currentPage = 1;
        BranchListResponse? response;

        do
        {
            cancellationToken.ThrowIfCancellationRequested();

            request.Page = currentPage;
            // Each page is a separate ListAsync call that takes and releases its own slot, so no
            // slot is held while the consumer handles the yielded items.
            response = await ListAsync(request, cancellationToken).ConfigureAwait(false);

            foreach (var branch in response.Branches)
            {
                cancellationToken.ThrowIfCancellationRequested();
                yield return branch;
            }

            // The loop continues only while the server reports HasNext as true; a null Pagination
            // ends it after the current page.
            currentPage++;
        } while (response.Pagination?.HasNext == true);
    }

    /// <inheritdoc />
    public async Task<List<BranchResponse>> FindNearbyAsync(double lat, double lon, double radiusKm = 10, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();
        ValidateCoordinates(lat, lon);
        // This allows more than 0 and up to 100 km, while ValidateListRequest also accepts 0.
        ValidateRadius(radiusKm);

        using var activity = StartActivity(nameof(FindNearbyAsync));
        activity?.SetTag("geo.lat", lat);
        activity?.SetTag("geo.lon", lon);
        activity?.SetTag("geo.radius_km", radiusKm);

        // Limit 100 is the most ValidateListRequest allows. Page is left at the model's default
        // and only one ListAsync call is made, so at most one page of results is returned.
        var request = new BranchListRequest
        {
            NearLat = lat,
            NearLon = lon,
            RadiusKm = radiusKm,
            Limit = 100
        };

        // There is no catch here, so ListAsync's exceptions, already logged, counted and wrapped,
        // pass straight to the caller.
        var response = await ListAsync(request, cancellationToken).ConfigureAwait(false);

        _logger?.LogInformation("Found {Count} branches within {Radius}km of ({Lat}, {Lon})",
            response.Branches.Count, radiusKm, lat, lon);

        return response.Branches;
    }

    // ==================== Private Methods ====================

    private async Task<BranchResponse> ExecuteCreateWithResilienceAsync(
        BranchMultipartRequest request,
        CancellationToken cancellationToken)
    {
        // A cancellation while waiting propagates to CreateWithImagesAsync's catch, where it is
        // counted and wrapped.
        await _operationLimiter.WaitAsync(cancellationToken).ConfigureAwait(false);

        BranchCreateResponse result;
        try
        {
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();

            // The client receives a callback that fills the multipart content, so size and
            // content-type errors from AddFileField come out of this call.
            result = await _client.ExecuteMultipartRequestAsync<BranchCreateResponse>(
                HttpMethod.Post,
                "/api/v1/branches",
                content => ConfigureMultipartContent(content, request),
                cancellationToken).ConfigureAwait(false);

            RecordSuccess();
            // The KB figure uses integer division, so 1,500,000 bytes is logged as 1464.
            _logger?.LogInformation("Successfully created branch {BranchId} in {ElapsedMs}ms. Images: {ImageCount}, Size: {TotalSizeKB}KB",
                ResolveCreatedIvId(result, request.IvId), stopwatch.ElapsedMilliseconds, CountImages(request), CalculateTotalSize(request) / 1024);
        }
        finally
        {
            _operationLimiter.Release();
        }

        // Fetch fresh copy outside limiter to avoid nested slot acquisition
        return await GetByIvIdAsync(ResolveCreatedIvId(result, request.IvId), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Takes one slot for the PUT and gives it back before the GET, which takes its own slot.
    /// </summary>
    private async Task<BranchResponse> ExecuteUpdateWithResilienceAsync(
        string ivId,
        BranchMultipartRequest request,
        CancellationToken cancellationToken)
    {
        // Release the semaphore slot before making nested calls (the limiter only allows
        // MaxConcurrentOperations slots, so holding two across separate calls would deadlock).
        await _operationLimiter.WaitAsync(cancellationToken).ConfigureAwait(false);
        // Assigned only after the finally, once the slot is released.
        string finalIvId;
        try
        {
            var escapedId = Uri.EscapeDataString(ivId);
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();

            await _client.ExecuteMultipartRequestAsync<BranchUpdateResponse>(
                HttpMethod.Put,
                $"/api/v1/branches/{escapedId}",
                content => ConfigureMultipartContent(content, request),
                cancellationToken).ConfigureAwait(false);

            RecordSuccess();
            _logger?.LogInformation("Successfully updated branch {BranchId} in {ElapsedMs}ms",
                ivId, stopwatch.ElapsedMilliseconds);
        }
        finally
        {
            _operationLimiter.Release();
        }

        // Fetch fresh copy outside limiter to avoid nested slot acquisition
        finalIvId = string.IsNullOrWhiteSpace(request.IvId) ? ivId : request.IvId;
        // UpdateWithImagesAsync has already filled a blank request IvId, so the body id is
        // normally used; the path id is the fallback.
        return await GetByIvIdAsync(finalIvId, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Adds the text fields first and the file parts after them. The three names, active and the
    /// IvId are always sent, and the other fields only when set. Any exception, including a
    /// file-size CalrezoValidationException, is rethrown as a CalrezoOperationException with the
    /// original as its inner exception.
    /// </summary>
    private void ConfigureMultipartContent(MultipartFormDataContent content, BranchMultipartRequest request)
    {
        // Counts the parts that were added, for the debug log only.
        var fieldCount = 0;

        try
        {
            // ===== METADATA FIELDS (as form fields) =====
            AddFormField(content, "iv_id", request.IvId, ref fieldCount);
            // There is no null check here because ValidateMultipartRequest has already required
            // both names to be non-blank.
            AddFormField(content, "name_en", request.NameEn, ref fieldCount);
            AddFormField(content, "name_ar", request.NameAr, ref fieldCount);

            // Optional location as JSON
            if (request.Location != null)
            {
                // Serialized with snake_case names and with null members left out, as set in
                // CreateJsonOptions.
                var locationJson = JsonSerializer.Serialize(request.Location, _jsonOptions);
                AddFormField(content, "location", locationJson, ref fieldCount);
            }

            // Always sent as the lowercase literal "true" or "false".
            AddFormField(content, "active", request.Active ? "true" : "false", ref fieldCount);

            if (request.IsPrimary.HasValue)
            {
                AddFormField(content, "is_primary", request.IsPrimary.Value ? "true" : "false", ref fieldCount);
            }

            if (request.VendorIds != null)
            {
                // An empty list is still sent, as "[]"; only a null list leaves the field out.
                var vendorIdsJson = JsonSerializer.Serialize(request.VendorIds, _jsonOptions);
                AddFormField(content, "vendor_ids", vendorIdsJson, ref fieldCount);
            }

            if (!string.IsNullOrWhiteSpace(request.Email))
            {
                AddFormField(content, "email", request.Email, ref fieldCount);
            }

            if (request.Status.HasValue)
            {
                // Plain ToString gives the enum member name as declared; it does not go through
                // _jsonOptions.
                AddFormField(content, "status", request.Status.Value.ToString(), ref fieldCount);
            }

            if (!string.IsNullOrWhiteSpace(request.GoogleMapsId))
            {
                AddFormField(content, "google_maps_id", request.GoogleMapsId, ref fieldCount);
            }

            if (!string.IsNullOrWhiteSpace(request.AppleMapsId))
            {
                AddFormField(content, "apple_maps_id", request.AppleMapsId, ref fieldCount);
            }

            // Optional working hours as JSON
            if (request.WorkingHours != null)
            {
                var workingHoursJson = JsonSerializer.Serialize(request.WorkingHours, _jsonOptions);
                AddFormField(content, "working_hours", workingHoursJson, ref fieldCount);
            }

            // ===== IMAGE FILES (as binary fields) =====
            AddFileField(content, "hero_image", request.HeroImage, ref fieldCount);
            AddFileField(content, "banner_image", request.BannerImage, ref fieldCount);

            // Each photo becomes its own part, and all of them share the field name "photos".
            if (request.Photos?.Count > 0)
            {
                foreach (var photo in request.Photos)
                {
                    AddFileField(content, "photos", photo, ref fieldCount);
                }
            }

            _logger?.LogDebug("Configured multipart content for branch {BranchId} with {FieldCount} fields",
                request.IvId, fieldCount);
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Failed to configure multipart content for branch {BranchId}", request.IvId);
            throw new CalrezoOperationException("Failed to prepare multipart request content", ex)
            {
                OperationName = nameof(ConfigureMultipartContent)
            };
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void AddFormField(MultipartFormDataContent content, string name, string value, ref int fieldCount)
    {
        // StringContent sets text/plain with charset utf-8, which the next line clears so the part
        // carries only its Content-Disposition header.
        var stringContent = new StringContent(value, Encoding.UTF8);
        stringContent.Headers.ContentType = null; // No content type for form fields
        content.Add(stringContent, name);
        fieldCount++;
    }

    private void AddFileField(MultipartFormDataContent content, string name, FileUpload? file, ref int fieldCount)
    {
        if (file == null)
        {
            return;
        }

        var stream = file.GetStream();
        // A missing or empty stream is skipped with a warning rather than rejected; CountImages
        // and HasImages still count that file.
        if (stream == null || stream.Length == 0)
        {
            _logger?.LogWarning("File {FileName} has no content, skipping", file.FileName);
            return;
        }

        if (stream.Length > MaxFileSize)
        {
            throw new CalrezoValidationException($"File {file.FileName} exceeds maximum size of {MaxFileSize / (1024 * 1024)}MB");
        }

        // Use custom buffer size for better performance with large files
        var streamContent = new StreamContent(stream, 81920);
        // The MediaTypeHeaderValue constructor throws for an empty or malformed ContentType, and
        // ConfigureMultipartContent's catch wraps that exception.
        streamContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(file.ContentType);

        content.Add(streamContent, name, file.FileName);
        fieldCount++;
    }

    private void ValidateMultipartRequest(BranchMultipartRequest request, bool requireLocation = true)
    {
        // Collects every error into one message; a blank NameEn with 25 photos gives "Branch
        // validation failed: English name is required; Cannot upload more than 20 photos".
        var errors = new List<string>();

        if (string.IsNullOrWhiteSpace(request.IvId))
        {
            errors.Add("Branch IV ID is required");
        }

        if (string.IsNullOrWhiteSpace(request.NameEn))
        {
            errors.Add("English name is required");
        }

        if (string.IsNullOrWhiteSpace(request.NameAr))
        {
            errors.Add("Arabic name is required");
        }

        if (request.Location != null)
        {
            try
            {
                ValidateLocation(request.Location);
            }
            catch (ArgumentException ex)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so coordinate range
                // errors are collected here with the other errors instead of being thrown alone.
                errors.Add(ex.Message);
            }
        }
        else if (requireLocation)
        {
            errors.Add("Location is required");
        }

        if (request.Photos?.Count > MaxPhotos)
        {
            errors.Add($"Cannot upload more than {MaxPhotos} photos");
        }

        if (errors.Count > 0)
        {
            throw new CalrezoValidationException($"Branch validation failed: {string.Join("; ", errors)}");
        }
    }

    private static void ValidateIvId(string ivId)
    {
        if (string.IsNullOrWhiteSpace(ivId))
        {
            throw new ArgumentException("IV ID cannot be null or empty", nameof(ivId));
        }

        // The length is counted in UTF-16 chars before escaping, so the escaped path segment can
        // be longer than 100.
        if (ivId.Length > 100)
        {
            throw new ArgumentException("IV ID cannot exceed 100 characters", nameof(ivId));
        }
    }

    private static void ValidateLocation(Location location)
    {
        ArgumentNullException.ThrowIfNull(location);
        ValidateCoordinates(location.Lat, location.Lon);
    }

    private static void ValidateCoordinates(double lat, double lon)
    {
        // Both bounds are inclusive: 90, -90, 180 and -180 are accepted.
        if (lat is < -90 or > 90)
        {
            throw new ArgumentOutOfRangeException(nameof(lat), $"Latitude must be between -90 and 90, but was {lat}");
        }

        if (lon is < -180 or > 180)
        {
            throw new ArgumentOutOfRangeException(nameof(lon), $"Longitude must be between -180 and 180, but was {lon}");
        }
    }

    private static void ValidateRadius(double radiusKm)
    {
        // 0 is rejected and 100 is accepted.
        if (radiusKm is <= 0 or > 100)
        {
            throw new ArgumentOutOfRangeException(nameof(radiusKm), $"Radius must be between 0 and 100 km, but was {radiusKm}");
        }
    }

    private void ValidateListRequest(BranchListRequest request)
    {
        var errors = new List<string>();

        if (request.Page < 1)
        {
            errors.Add("Page must be at least 1");
        }

        if (request.Limit is < 1 or > 100)
        {
            errors.Add("Limit must be between 1 and 100");
        }

        // This accepts 0, while ValidateRadius in FindNearbyAsync rejects it.
        if (request.RadiusKm is < 0 or > 100)
        {
            errors.Add("Radius must be between 0 and 100 km");
        }

        if (errors.Count > 0)
        {
            throw new CalrezoValidationException($"List request validation failed: {string.Join("; ", errors)}");
        }
    }

    /// <summary>
    /// Returns the server's IvId when it is non-blank, otherwise the requested one; a null response
    /// or null Data also falls back to the requested id.
    /// </summary>
    private static string ResolveCreatedIvId(BranchCreateResponse? response, string requestedIvId)
        => response?.Data?.IvId is { } created && !string.IsNullOrWhiteSpace(created) ? created : requestedIvId;

    private string BuildQueryString(BranchListRequest request)
    {
        // Invariant culture keeps the numbers free of locale-specific digits and separators; Page
        // 2, Limit 50, Sort "name" gives "?page=2&limit=50&sort=name".
        var parameters = new List<string>
        {
            $"page={request.Page.ToString(System.Globalization.CultureInfo.InvariantCulture)}",
            $"limit={request.Limit.ToString(System.Globalization.CultureInfo.InvariantCulture)}",
            $"sort={Uri.EscapeDataString(request.Sort)}"
        };

        if (request.Active.HasValue)
        {
            // bool.ToString gives "True" or "False", which are lowercased to match the JSON
            // literals.
            parameters.Add($"active={request.Active.Value.ToString().ToLowerInvariant()}");
        }

        if (request.Status.HasValue)
        {
            parameters.Add($"status={Uri.EscapeDataString(request.Status.Value.ToString())}");
        }

        if (!string.IsNullOrWhiteSpace(request.Search))
        {
            parameters.Add($"search={Uri.EscapeDataString(request.Search)}");
        }

        // The geo parameters are sent only when both coordinates are set, and radius_km is sent
        // only with them.
        if (request is { NearLat: not null, NearLon: not null })
        {
            // "R" with invariant culture keeps a round-trippable value with a '.' decimal
            // separator, so 24.7136 is sent as "24.7136".
            parameters.Add($"near_lat={request.NearLat.Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)}");
            parameters.Add($"near_lon={request.NearLon.Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)}");
            parameters.Add($"radius_km={request.RadiusKm.ToString("R", System.Globalization.CultureInfo.InvariantCulture)}");
        }

        return $"?{string.Join("&", parameters)}";
    }

    private static JsonSerializerOptions CreateJsonOptions() => new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        WriteIndented = false,
        Converters = { new JsonStringEnumConverter() }
    };

    /// <summary>
    /// An empty Photos list counts as having no images, the same as null.
    /// </summary>
    private static bool HasImages(BranchMultipartRequest request) =>
        request.HeroImage != null || request.BannerImage != null || request.Photos?.Count > 0;

    /// <summary>
    /// Counts the file objects that are attached, including any that AddFileField later skips
    /// because they are empty.
    /// </summary>
    private static int CountImages(BranchMultipartRequest request)
    {
        int count = 0;
        if (request.HeroImage != null)
        {
            count++;
        }

        if (request.BannerImage != null)
        {
            count++;
        }

        if (request.Photos != null)
        {
            count += request.Photos.Count;
        }

        return count;
    }

    /// <summary>
    /// Sums each file's ContentLength; the result is used only in the success log.
    /// </summary>
    private static long CalculateTotalSize(BranchMultipartRequest request)
    {
        long size = 0;
        if (request.HeroImage != null)
        {
            size += request.HeroImage.ContentLength;
        }

        if (request.BannerImage != null)
        {
            size += request.BannerImage.ContentLength;
        }

        if (request.Photos != null)
        {
            size += request.Photos.Sum(p => p.ContentLength);
        }

        return size;
    }

    /// <summary>
    /// Returns null when the source has no listener, so callers use ?. on the result.
    /// </summary>
    private System.Diagnostics.Activity? StartActivity(string operationName) => _activitySource
            .StartActivity(operationName, System.Diagnostics.ActivityKind.Internal)
            ?.SetTag("service", "BranchService");

    /// <summary>
    /// Returns the exception rather than throwing it, so callers write throw. Any CalrezoException
    /// is returned unchanged; other exceptions are wrapped with the operation name and, when given,
    /// the branch id.
    /// </summary>
    private Exception EnhanceException(Exception ex, string operation, string? branchId) => ex is CalrezoException
            ? ex
            : new CalrezoOperationException($"Branch service operation '{operation}' failed" + (branchId != null ? $" for branch {branchId}" : ""),
                ex)
            {
                OperationName = operation
            };

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void RecordSuccess()
    {
        // The total and the success count are two separate atomic steps, so a concurrent reader
        // can see one raised before the other.
        Interlocked.Increment(ref _totalOperations);
        Interlocked.Increment(ref _successfulOperations);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void RecordFailure()
    {
        Interlocked.Increment(ref _totalOperations);
        Interlocked.Increment(ref _failedOperations);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ThrowIfDisposed()
    {
        // Reads the volatile flag without the lock; a call that passes this check just before
        // Dispose finishes can still reach the disposed semaphore.
        if (_disposed)
        {
            throw new ObjectDisposedException(nameof(BranchService));
        }
    }
}
