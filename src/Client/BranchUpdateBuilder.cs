/*
 * Collects a partial set of branch changes through chained calls, then at execution merges them
 * with the branch's current state (unless fetching is switched off) and sends one update through
 * IBranchService. Most setters store a value in a nullable field and record the matching request
 * property name in _modifiedFields; input checks go to a shared ValidationContext that is acted on
 * only when the update runs. ExecuteInternalAsync uses ExecuteUpdateAsync to choose a multipart
 * request when image files were given and a JSON request otherwise. Both requests are filled by
 * the same rule: the builder's value first, then the fetched branch, then a default. Accepted
 * upload files are tracked so Dispose can release them, and WorkingHoursBuilder supplies the
 * schedule that WithWorkingHours stores.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Mail;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
///     Fluent builder for updating branches
/// </summary>
public sealed class BranchUpdateBuilder : BuilderBase<BranchUpdateBuilder, BranchResponse>, IDisposable
{
    /// <summary>
    /// True as written, so every accepted image file is tracked and Dispose never returns early.
    /// </summary>
    private readonly bool _autoDisposeFiles = true;
    /// <summary>
    /// Holds every FileUpload accepted by the image methods until Dispose releases them; the
    /// builder owns these files once they pass validation.
    /// </summary>
    private readonly ConcurrentBag<IDisposable> _disposables = [];
    private readonly string _ivId;
    /// <summary>
    /// Passed as ResilienceContext metadata; a repeated key keeps only its last value.
    /// </summary>
    private readonly Dictionary<string, object> _metadata = new();
    /// <summary>
    /// Names of request properties touched by setters. Its size drives the no-change shortcut in
    /// ExecuteInternalAsync, and the names appear in log messages. Duplicates collapse, so calling
    /// WithName twice still counts as two fields.
    /// </summary>
    private readonly HashSet<string> _modifiedFields = [];
    private readonly IResiliencePolicy _resiliencePolicy;
    private readonly IBranchService _service;
    /// <summary>
    /// Setters only pass checks to this context; nothing is thrown for a failed check until
    /// ThrowIfInvalid runs inside ExecuteInternalAsync.
    /// </summary>
    private readonly ValidationContext _validationContext = new();
    private bool? _active;
    private string? _appleMapsId;
    private FileUpload? _bannerImageFile;
    /// <summary>
    /// When true, both request paths call GetByIvIdAsync first and use its values for every field
    /// the builder did not set.
    /// </summary>
    private bool _fetchCurrentBeforeUpdate = true;
    private string? _email;
    private string? _googleMapsId;
    private FileUpload? _heroImageFile;
    private Location? _location;
    private string? _nameAr;
    private string? _nameEn;

    // Image fields
    private List<FileUpload>? _photoFiles;
    /// <summary>
    /// The multipart request carries Photos only when this is set; otherwise Photos is sent as
    /// null.
    /// </summary>
    private bool _replaceAllPhotos;
    private BranchStatus? _status;
    /// <summary>
    /// Set by the upload methods and cleared by WithImages. ExecuteUpdateAsync also requires at
    /// least one file to be present before it takes the multipart path.
    /// </summary>
    private bool _useMultipart;
    private WorkingHours? _workingHours;

    internal BranchUpdateBuilder(
        string ivId,
        IBranchService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger,
        IResiliencePolicy resiliencePolicy)
        : base(errorHandler, logger)
    {
        // Rejects null, empty or whitespace ids before anything is stored, since the id keys both
        // the fetch and the update.
        ArgumentException.ThrowIfNullOrWhiteSpace(ivId);

        _ivId = ivId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _resiliencePolicy = resiliencePolicy ?? throw new ArgumentNullException(nameof(resiliencePolicy));
    }

    public void Dispose()
    {
        // Dispose file uploads
        if (!_autoDisposeFiles) return;

        // Each tracked upload is disposed even if an earlier one throws; the error is logged and
        // the loop goes on. Clearing afterwards turns a second Dispose into a no-op.
        foreach (var disposable in _disposables)
            try
            {
                disposable.Dispose();
            }
            catch (Exception ex)
            {
                Logger?.LogError(ex, "Error disposing file upload resource");
            }

        _disposables.Clear();
    }

    #region Basic Info Methods

    /// <summary>
    ///     Update branch name (both English and Arabic)
    /// </summary>
    public BranchUpdateBuilder WithName(string nameEn, string nameAr)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(nameEn);
        ArgumentException.ThrowIfNullOrWhiteSpace(nameAr);

        // The 500-character limit applies after the null/whitespace guard above. A 501-character
        // name is handed to the validation context here rather than thrown at once.
        _validationContext.ValidateField("nameEn", nameEn,
            v => v.Length <= 500,
            "English name cannot exceed 500 characters");

        _validationContext.ValidateField("nameAr", nameAr,
            v => v.Length <= 500,
            "Arabic name cannot exceed 500 characters");

        _nameEn = nameEn;
        _nameAr = nameAr;
        // Both names are always marked together, so this method cannot change only one language.
        _modifiedFields.Add(nameof(BranchRequest.NameEn));
        _modifiedFields.Add(nameof(BranchRequest.NameAr));
        return this;
    }

    /// <summary>
    ///     Update branch location
    /// </summary>
    public BranchUpdateBuilder AtLocation(double lat, double lon)
    {
        // Bounds are inclusive, so 90 and -180 pass while 90.0001 does not. Out-of-range values
        // are still stored in _location; the check's outcome is acted on only when ThrowIfInvalid
        // runs.
        _validationContext.ValidateField("latitude", lat,
            v => v >= -90 && v <= 90,
            "Latitude must be between -90 and 90");

        _validationContext.ValidateField("longitude", lon,
            v => v >= -180 && v <= 180,
            "Longitude must be between -180 and 180");

        _location = new Location { Lat = lat, Lon = lon };
        _modifiedFields.Add(nameof(BranchRequest.Location));
        return this;
    }

    /// <summary>
    ///     Activate the branch
    /// </summary>
    public BranchUpdateBuilder Activate()
    {
        return SetActive(true);
    }

    /// <summary>
    ///     Deactivate the branch
    /// </summary>
    public BranchUpdateBuilder Deactivate()
    {
        return SetActive(false);
    }

    /// <summary>
    ///     Set the active status
    /// </summary>
    public BranchUpdateBuilder AsActive(bool active)
    {
        return SetActive(active);
    }

    /// <summary>
    /// Shared by Activate, Deactivate and AsActive. The last call wins, and Active is marked
    /// modified even when the value matches the current branch.
    /// </summary>
    private BranchUpdateBuilder SetActive(bool active)
    {
        _active = active;
        _modifiedFields.Add(nameof(BranchRequest.Active));
        return this;
    }

    #endregion

    #region Contact & Details

    /// <summary>
    ///     Set branch email
    /// </summary>
    public BranchUpdateBuilder WithEmail(string? email)
    {
        // A null or blank email skips the format check but is still stored and marked. At merge
        // time a null email falls back to the fetched email through the ?? chain, while an empty
        // string is sent as is.
        if (!string.IsNullOrWhiteSpace(email))
            _validationContext.ValidateField("email", email,
                IsValidEmail, "Invalid email format");
        _email = email;
        _modifiedFields.Add(nameof(BranchRequest.Email));
        return this;
    }

    /// <summary>
    ///     Set branch status
    /// </summary>
    public BranchUpdateBuilder WithStatus(BranchStatus status)
    {
        _status = status;
        _modifiedFields.Add(nameof(BranchRequest.Status));
        return this;
    }

    /// <summary>
    ///     Update working hours
    /// </summary>
    public BranchUpdateBuilder WithWorkingHours(Action<WorkingHoursBuilder> configure)
    {
        var builder = new WorkingHoursBuilder();
        configure(builder);
        // The built WorkingHours replaces the whole schedule. Days not set on the inner builder
        // are null and are not merged with the current branch's days.
        _workingHours = builder.Build();
        _modifiedFields.Add(nameof(BranchRequest.WorkingHours));
        return this;
    }

    /// <summary>
    ///     Update maps IDs
    /// </summary>
    public BranchUpdateBuilder WithMapsIds(string? googleMapsId = null, string? appleMapsId = null)
    {
        // Both fields are overwritten on every call, but only non-null arguments are marked.
        // Example: WithMapsIds("g") followed by WithMapsIds(appleMapsId: "a") leaves _googleMapsId
        // null. The request then falls back to the fetched Google id, while GoogleMapsId stays in
        // _modifiedFields.
        _googleMapsId = googleMapsId;
        _appleMapsId = appleMapsId;

        if (googleMapsId != null) _modifiedFields.Add(nameof(BranchRequest.GoogleMapsId));
        if (appleMapsId != null) _modifiedFields.Add(nameof(BranchRequest.AppleMapsId));
        return this;
    }

    /// <summary>
    ///     Attach metadata to the request for tracing/logging
    /// </summary>
    public BranchUpdateBuilder WithMetadata(string key, object value)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(key);
        // A null value throws immediately; an existing key is overwritten.
        _metadata[key] = value ?? throw new ArgumentNullException(nameof(value));
        return this;
    }

    /// <summary>
    ///     Skip the pre-update GET call. Use when you know the branch exists
    ///     and want to apply changes directly without fetching current state first.
    ///     Required fields (NameEn, NameAr) must still be provided via WithName().
    /// </summary>
    public BranchUpdateBuilder WithoutFetchingCurrent()
    {
        // Without the fetch, any field not set on the builder gets its default: empty names,
        // Active true, and null for the rest, including VendorIds.
        _fetchCurrentBeforeUpdate = false;
        return this;
    }

    #endregion

    #region Image Methods

    /// <summary>
    ///     Configure branch images using URLs
    ///     The branch service does not support URL-based images in the request.
    /// </summary>
    public BranchUpdateBuilder WithImages(
        string? heroImage = null,
        string? bannerImage = null,
        params string[] photos)
    {
        // The URL arguments are not stored. The only effects are this warning and clearing the
        // multipart flag, which sends the update as JSON even if image files were added earlier.
        Logger?.LogWarning(
            "WithImages is deprecated for URL-based images. The branch service does not support URL-based images in the request. Use image file methods for uploads.");
        _useMultipart = false;
        return this;
    }

    /// <summary>
    ///     Update hero image with file upload
    /// </summary>
    public BranchUpdateBuilder UpdateHeroImage(FileUpload heroImage)
    {
        ArgumentNullException.ThrowIfNull(heroImage);
        // Validation runs before anything is stored, so a rejected file leaves the previous hero
        // image and the flags untouched and is not tracked for disposal.
        ValidateImageFile(heroImage, "hero image");
        _heroImageFile = heroImage;
        _useMultipart = true;
        _modifiedFields.Add(nameof(BranchMultipartRequest.HeroImage));

        // A second call replaces the hero file in the request, but both files stay tracked, so
        // Dispose releases each of them.
        if (_autoDisposeFiles) _disposables.Add(heroImage);
        return this;
    }

    /// <summary>
    ///     Update banner image with file upload
    /// </summary>
    public BranchUpdateBuilder UpdateBannerImage(FileUpload bannerImage)
    {
        ArgumentNullException.ThrowIfNull(bannerImage);
        ValidateImageFile(bannerImage, "banner image");
        _bannerImageFile = bannerImage;
        _useMultipart = true;
        _modifiedFields.Add(nameof(BranchMultipartRequest.BannerImage));

        if (_autoDisposeFiles) _disposables.Add(bannerImage);
        return this;
    }

    /// <summary>
    ///     Replace all photos with new uploads
    /// </summary>
    public BranchUpdateBuilder UpdatePhotos(params FileUpload[] photos)
    {
        // An empty call throws instead of clearing photos. Each new call replaces the previous
        // list rather than appending to it.
        if (photos.Length == 0)
            throw new ArgumentException("At least one photo is required", nameof(photos));

        _photoFiles = [];
        for (var i = 0; i < photos.Length; i++)
        {
            // Labels in error messages are one-based, so the third photo is reported as "photo 3".
            ValidateImageFile(photos[i], $"photo {i + 1}");
            _photoFiles.Add(photos[i]);

            if (_autoDisposeFiles) _disposables.Add(photos[i]);
        }

        _useMultipart = true;
        _replaceAllPhotos = true;
        _modifiedFields.Add(nameof(BranchMultipartRequest.Photos));
        return this;
    }

    /// <summary>
    ///     Load hero image from file and update
    /// </summary>
    public async Task<BranchUpdateBuilder> UpdateHeroImageFromFileAsync(string filePath)
    {
        // The "hero" label is used only in validation messages; load and validation errors arrive
        // as ArgumentException from LoadImageFileAsync.
        var file = await LoadImageFileAsync(filePath, "hero");
        return UpdateHeroImage(file);
    }

    /// <summary>
    ///     Load banner image from file and update
    /// </summary>
    public async Task<BranchUpdateBuilder> UpdateBannerImageFromFileAsync(string filePath)
    {
        var file = await LoadImageFileAsync(filePath, "banner");
        return UpdateBannerImage(file);
    }

    /// <summary>
    ///     Load photos from files and update
    /// </summary>
    public async Task<BranchUpdateBuilder> UpdatePhotosFromFilesAsync(params string[] filePaths)
    {
        if (filePaths.Length == 0)
            throw new ArgumentException("At least one file path is required", nameof(filePaths));

        // Files load concurrently. If any load fails, awaiting WhenAll throws and UpdatePhotos is
        // never reached. Labels here are zero-based, so the first file is "photo_0".
        var files = await Task.WhenAll(filePaths.Select((path, i) => LoadImageFileAsync(path, $"photo_{i}")));
        return UpdatePhotos(files);
    }

    #endregion

    #region Execution

    protected override async Task<BranchResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Check if any modification was made
        if (_modifiedFields.Count == 0)
        {
            Logger?.LogWarning("No fields modified for branch update {BranchId}", _ivId);
            // Return current branch state without changes
            return await _service.GetByIvIdAsync(_ivId, cancellationToken);
        }

        var stopwatch = Stopwatch.StartNew();
        var operationId = Guid.NewGuid();

        try
        {
            // Validate
            _validationContext.ThrowIfInvalid();

            Logger?.LogDebug(
                $"Starting branch update {operationId} for {_ivId} with {_modifiedFields.Count} modified fields: {string.Join(", ", _modifiedFields)}");

            // Execute with resilience
            var response = await _resiliencePolicy.ExecuteAsync(
                async ct => await ExecuteUpdateAsync(ct),
                cancellationToken,
                new ResilienceContext
                {
                    OperationKey = $"branch_update_{_ivId}",
                    Metadata = _metadata
                });

            Logger?.LogInformation(
                "Branch update {OperationId} completed successfully in {ElapsedMs}ms. Modified fields: {Fields}",
                operationId, stopwatch.ElapsedMilliseconds, string.Join(", ", _modifiedFields));

            return response;
        }
        catch (Exception ex)
        {
            Logger?.LogError($"Branch update {operationId} failed after {stopwatch.ElapsedMilliseconds}ms");

            throw new CalrezoOperationException(
                $"Failed to update branch {_ivId}", ex)
            {
                OperationName = "UpdateAsync",
                OperationDuration = stopwatch.Elapsed
            };
        }
    }

    private async Task<BranchResponse> ExecuteUpdateAsync(CancellationToken cancellationToken)
    {
        // Use multipart if there are any image files
        if (_useMultipart && (_heroImageFile != null || _bannerImageFile != null || _photoFiles?.Count > 0))
            return await ExecuteMultipartAsync(cancellationToken);
        return await ExecuteJsonAsync(cancellationToken);
    }

    private async Task<BranchResponse> ExecuteMultipartAsync(CancellationToken cancellationToken)
    {
        // Optionally fetch current branch (only if not opted out)
        BranchResponse? currentBranch = null;
        if (_fetchCurrentBeforeUpdate) currentBranch = await _service.GetByIvIdAsync(_ivId, cancellationToken);
        
        // Each field takes the builder value first, then the fetched branch, then a default.
        // Example: if only WithEmail ran and the fetch returned names "A" and "B", those names are
        // resent unchanged; with no fetch they become "". VendorIds come only from the fetch. The
        // using declaration disposes the request when the method returns, after the service call
        // completes.
        using var request = new BranchMultipartRequest
        {
            IvId = _ivId,
            NameEn = _nameEn ?? currentBranch?.NameEn ?? "",
            NameAr = _nameAr ?? currentBranch?.NameAr ?? "",
            Location = _location ?? currentBranch?.Location,
            Email = _email ?? currentBranch?.Email,
            Status = _status ?? ParseStatus(currentBranch?.Status),
            VendorIds = currentBranch?.VendorIds,
            Active = _active ?? currentBranch?.Active ?? true,
            WorkingHours = _workingHours ?? currentBranch?.WorkingHours,

            // Image files
            HeroImage = _heroImageFile,
            BannerImage = _bannerImageFile,
            Photos = _replaceAllPhotos ? _photoFiles?.ToList() : null,

            // Maps
            GoogleMapsId = _googleMapsId ?? currentBranch?.GoogleMapsId,
            AppleMapsId = _appleMapsId ?? currentBranch?.AppleMapsId
        };
        return await _service.UpdateWithImagesAsync(_ivId, request, cancellationToken);
    }

    private async Task<BranchResponse> ExecuteJsonAsync(CancellationToken cancellationToken)
    {
        // Optionally fetch current branch (only if not opted out)
        BranchResponse? currentBranch = null;
        // As in the multipart path, the fetch happens inside each invocation, so values filled
        // from it reflect the branch at send time.
        if (_fetchCurrentBeforeUpdate) currentBranch = await _service.GetByIvIdAsync(_ivId, cancellationToken);
        
        // Same merge as the multipart path, without the image fields. Active defaults to true when
        // neither the builder nor a fetch supplies it, so skipping the fetch without calling an
        // active-state method sends Active as true.
        var request = new BranchRequest
        {
            IvId = _ivId,
            NameEn = _nameEn ?? currentBranch?.NameEn ?? "",
            NameAr = _nameAr ?? currentBranch?.NameAr ?? "",
            Location = _location ?? currentBranch?.Location,
            Email = _email ?? currentBranch?.Email,
            Status = _status ?? ParseStatus(currentBranch?.Status),
            VendorIds = currentBranch?.VendorIds,
            Active = _active ?? currentBranch?.Active ?? true,
            WorkingHours = _workingHours ?? currentBranch?.WorkingHours,

            // Maps
            GoogleMapsId = _googleMapsId ?? currentBranch?.GoogleMapsId,
            AppleMapsId = _appleMapsId ?? currentBranch?.AppleMapsId
        };

        return await _service.UpdateAsync(_ivId, request, cancellationToken);
    }

    #endregion

    #region Helper Methods

    private static BranchStatus? ParseStatus(string? status)
    {
        // Parsing ignores case. Null, empty or unrecognised text yields null, so the request
        // carries no status. Enum.TryParse also accepts numeric strings.
        return Enum.TryParse<BranchStatus>(status, true, out var result) ? result : null;
    }

    private void ValidateImageFile(FileUpload file, string imageName)
    {
        // Matching is exact after lower-casing. "IMAGE/PNG" passes, but "image/jpg" or a type with
        // parameters such as "image/png; charset=x" is rejected.
        var allowedTypes = new[] { "image/jpeg", "image/png", "image/gif", "image/webp" };

        var maxSizeMB = 10;
        // 10 * 1024 * 1024 = 10,485,760 bytes. A file of exactly that size passes; one byte more
        // throws.
        var maxSizeBytes = maxSizeMB * 1024 * 1024;

        if (file.ContentLength > maxSizeBytes)
            throw new ArgumentException($"{imageName} exceeds maximum size of {maxSizeMB}MB");

        var normalizedContentType = file.ContentType.ToLowerInvariant();
        if (Array.IndexOf(allowedTypes, normalizedContentType) < 0)
            throw new ArgumentException(
                $"{imageName} has invalid content type. Allowed types: {string.Join(", ", allowedTypes)}");
    }

    private async Task<FileUpload> LoadImageFileAsync(string filePath, string type)
    {
        // Not-found and access errors become ArgumentException without the original as inner
        // exception. Anything else, including a rejection from ValidateImageFile, is wrapped with
        // its inner exception under a "Failed to load" message.
        try
        {
            // FromFile runs on a thread-pool thread, so the caller is not blocked while the file
            // is read.
            var file = await Task.Run(() => FileUpload.FromFile(filePath));
            ValidateImageFile(file, type);
            return file;
        }
        catch (FileNotFoundException)
        {
            throw new ArgumentException($"Image file not found: {filePath}");
        }
        catch (UnauthorizedAccessException)
        {
            throw new ArgumentException($"Access denied to image file: {filePath}");
        }
        catch (Exception ex)
        {
            throw new ArgumentException($"Failed to load image file: {filePath}", ex);
        }
    }

    private static bool IsValidEmail(string email)
    {
        try
        {
            var mailAddress = new MailAddress(email);
            return mailAddress.Address == email;
        }
        catch
        {
            return false;
        }
    }

    #endregion
}

/// <summary>
///     Builder for working hours configuration
/// </summary>
public sealed class WorkingHoursBuilder
{
    /// <summary>
    /// Each day stays null until it is set, and Build passes those nulls through unchanged.
    /// </summary>
    private DaySchedule? _friday;
    private DaySchedule? _monday;
    private DaySchedule? _saturday;
    private DaySchedule? _sunday;
    private DaySchedule? _thursday;
    private DaySchedule? _tuesday;
    private DaySchedule? _wednesday;

    /// <summary>
    ///     Set Monday hours
    /// </summary>
    public WorkingHoursBuilder Monday(string open, string close)
    {
        _monday = CreateSchedule(open, close);
        return this;
    }

    /// <summary>
    ///     Set Tuesday hours
    /// </summary>
    public WorkingHoursBuilder Tuesday(string open, string close)
    {
        _tuesday = CreateSchedule(open, close);
        return this;
    }

    /// <summary>
    ///     Set Wednesday hours
    /// </summary>
    public WorkingHoursBuilder Wednesday(string open, string close)
    {
        _wednesday = CreateSchedule(open, close);
        return this;
    }

    /// <summary>
    ///     Set Thursday hours
    /// </summary>
    public WorkingHoursBuilder Thursday(string open, string close)
    {
        _thursday = CreateSchedule(open, close);
        return this;
    }

    /// <summary>
    ///     Set Friday hours
    /// </summary>
    public WorkingHoursBuilder Friday(string open, string close)
    {
        _friday = CreateSchedule(open, close);
        return this;
    }

    /// <summary>
    ///     Set Saturday hours
    /// </summary>
    public WorkingHoursBuilder Saturday(string open, string close)
    {
        _saturday = CreateSchedule(open, close);
        return this;
    }

    /// <summary>
    ///     Set Sunday hours
    /// </summary>
    public WorkingHoursBuilder Sunday(string open, string close)
    {
        _sunday = CreateSchedule(open, close);
        return this;
    }

    /// <summary>
    ///     Mark a day as closed
    /// </summary>
    public WorkingHoursBuilder ClosedOn(DayOfWeek day)
    {
        // Only Closed is set on this schedule. A later call for the same day replaces it, and the
        // reverse is also true.
        var schedule = new DaySchedule { Closed = true };

        switch (day)
        {
            case DayOfWeek.Monday:
                _monday = schedule;
                break;
            case DayOfWeek.Tuesday:
                _tuesday = schedule;
                break;
            case DayOfWeek.Wednesday:
                _wednesday = schedule;
                break;
            case DayOfWeek.Thursday:
                _thursday = schedule;
                break;
            case DayOfWeek.Friday:
                _friday = schedule;
                break;
            case DayOfWeek.Saturday:
                _saturday = schedule;
                break;
            case DayOfWeek.Sunday:
                _sunday = schedule;
                break;
            default:
                // Reached only for values outside the seven DayOfWeek members, such as a cast
                // integer.
                throw new ArgumentOutOfRangeException(nameof(day), day, null);
        }

        return this;
    }

    /// <summary>
    ///     Set standard business hours (Mon-Fri 9-6)
    /// </summary>
    public WorkingHoursBuilder StandardBusinessHours()
    {
        // All five weekdays share one DaySchedule instance, and Saturday and Sunday keep whatever
        // they held before. A later single-day call replaces that day with a new instance.
        var schedule = CreateSchedule("09:00", "18:00");
        _monday = schedule;
        _tuesday = schedule;
        _wednesday = schedule;
        _thursday = schedule;
        _friday = schedule;
        return this;
    }

    internal WorkingHours Build()
    {
        return new WorkingHours
        {
            Monday = _monday,
            Tuesday = _tuesday,
            Wednesday = _wednesday,
            Thursday = _thursday,
            Friday = _friday,
            Saturday = _saturday,
            Sunday = _sunday
        };
    }

    /// <summary>
    /// Times are stored as given, with no format or order check, so an open of "18:00" with a close
    /// of "09:00" is accepted.
    /// </summary>
    private static DaySchedule CreateSchedule(string open, string close)
    {
        return new DaySchedule
        {
            Open = open,
            Close = close,
            Closed = false
        };
    }
}
