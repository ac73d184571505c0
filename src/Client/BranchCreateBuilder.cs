/*
 * Collects branch fields and optional images through chained With calls and checks many values as
 * they are set. On execution it sends either a JSON or a multipart create request through the
 * branch service, wrapped in the resilience policy. Images can come from uploads, disk paths or
 * byte arrays; they are validated and, while auto-disposal is on, registered in a shared bag so
 * Dispose can release them. ExecuteInternalAsync runs the validation context, then
 * ValidateRequest, then ExecuteCreateAsync, which uses multipart only when multipart mode was set
 * and at least one image is stored.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
///     Fluent builder for creating branches with advanced options
/// </summary>
public sealed class BranchCreateBuilder : BuilderBase<BranchCreateBuilder, BranchResponse>, IDisposable
{
    /// <summary>
    /// Per-image upper bound in bytes: 10 × 1024 × 1024 = 10,485,760. Both the upload and
    /// byte-array checks use it, and the error messages divide it back down to show 10MB.
    /// </summary>
    private const long ImageSizeLimit = 10 * 1024 * 1024;

    /// <summary>
    /// Holds every upload registered while auto-disposal was on; Dispose walks it once and then
    /// clears it.
    /// </summary>
    private readonly ConcurrentBag<IDisposable> _disposables = new();
    private readonly IResiliencePolicy _resiliencePolicy;
    private readonly IBranchService _service;

    // File options
    private bool _autoDisposeFiles = true;

    // Core properties
    private bool _active = true;
    private string? _appleMapsId;
    private FileUpload? _bannerImageFile;
    private string? _email;
    private string? _googleMapsId;
    private FileUpload? _heroImageFile;
    /// <summary>
    /// Empty defaults keep the required-field checks failing until WithId and WithName are called.
    /// </summary>
    private string _ivId = "";
    private Location? _location;
    private string _nameAr = "";
    private string _nameEn = "";

    /// <summary>
    /// Gallery photos. WithImageFiles and WithImageBytes replace this list, while
    /// WithImageFilesAsync appends to it.
    /// </summary>
    private List<FileUpload>? _photoFiles;
    private BranchStatus? _status;

    /// <summary>
    /// Set by the image methods and cleared by WithImages; ExecuteCreateAsync still falls back to
    /// JSON when no image is actually stored.
    /// </summary>
    private bool _useMultipart;
    /// <summary>
    /// Timeout and retry count are only copied into the ResilienceContext. WithUploadConfiguration
    /// limits them to more than zero up to one hour, and 0 to 10 retries.
    /// </summary>
    private TimeSpan _uploadTimeout = TimeSpan.FromMinutes(5);
    private int _maxRetries = 3;
    private bool _validateImageContent = true;

    // Working hours
    private WorkingHours? _workingHours;

    /// <summary>
    /// Core rules are registered with the base class here, once per builder, and they read the
    /// fields whenever the base runs them.
    /// </summary>
    internal BranchCreateBuilder(
        IBranchService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger,
        IResiliencePolicy resiliencePolicy)
        : base(errorHandler, logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
        _resiliencePolicy = resiliencePolicy ?? throw new ArgumentNullException(nameof(resiliencePolicy));

        // Register core validations
        RegisterCoreValidations();
    }

    private readonly Dictionary<string, object> _metadata = new();
    private readonly ValidationContext _validationContext = new();

    /// <summary>
    /// Does nothing when auto-disposal is off at the time of the call, which leaves registered
    /// uploads to the caller. Each disposal is attempted on its own, so one failing upload is
    /// logged and does not stop the rest.
    /// </summary>
    public void Dispose()
    {
        if (!_autoDisposeFiles)
        {
            return;
        }

        foreach (var disposable in _disposables)
        {
            try
            {
                disposable.Dispose();
            }
            catch (Exception ex)
            {
                Logger?.LogError(ex, "Error disposing file upload resource");
            }
        }

        _disposables.Clear();
    }


    /// <summary>
    ///     Sets the branch ID
    /// </summary>
    public BranchCreateBuilder WithId(string ivId)
    {
        // Null, empty or whitespace IDs throw at once; the length rule below goes through the
        // validation context instead.
        ArgumentException.ThrowIfNullOrWhiteSpace(ivId);

        _validationContext.ValidateField(
            nameof(ivId),
            ivId,
            v => v.Length <= 100,
            "Branch ID cannot exceed 100 characters");

        _ivId = ivId;
        return this;
    }

    /// <summary>
    ///     Sets the branch name in both English and Arabic
    /// </summary>
    public BranchCreateBuilder WithName(string nameEn, string nameAr)
    {
        // Both names must be non-blank, and each is limited to 500 characters through the
        // validation context.
        ArgumentException.ThrowIfNullOrWhiteSpace(nameEn);
        ArgumentException.ThrowIfNullOrWhiteSpace(nameAr);

        _validationContext.ValidateField(
            nameof(nameEn),
            nameEn,
            v => v.Length <= 500,
            "English name cannot exceed 500 characters");

        _validationContext.ValidateField(
            nameof(nameAr),
            nameAr,
            v => v.Length <= 500,
            "Arabic name cannot exceed 500 characters");

        _nameEn = nameEn;
        _nameAr = nameAr;
        return this;
    }

    /// <summary>
    ///     Sets the branch location
    /// </summary>
    public BranchCreateBuilder AtLocation(double lat, double lon)
    {
        // Bounds are inclusive, so exactly -90, 90, -180 and 180 are accepted.
        _validationContext.ValidateField(
            "latitude",
            lat,
            v => v >= -90 && v <= 90,
            "Latitude must be between -90 and 90");

        _validationContext.ValidateField(
            "longitude",
            lon,
            v => v >= -180 && v <= 180,
            "Longitude must be between -180 and 180");

        // RegisterCoreValidations later requires both coordinates to be non-zero, so a point such
        // as (0, 30) set here still fails that rule.
        _location = new Location { Lat = lat, Lon = lon };
        return this;
    }

    /// <summary>
    ///     Sets the branch email
    /// </summary>
    public BranchCreateBuilder WithEmail(string? email)
    {
        // Null, empty or whitespace addresses skip the format check and are stored unchanged.
        if (!string.IsNullOrWhiteSpace(email))
        {
            _validationContext.ValidateField(
                nameof(email),
                email,
                IsValidEmail,
                "Invalid email format");
        }

        _email = email;
        return this;
    }


    /// <summary>
    ///     Sets the branch status
    /// </summary>
    public BranchCreateBuilder WithStatus(BranchStatus status)
    {
        _status = status;
        return this;
    }

    /// <summary>
    ///     Sets whether the branch is active
    /// </summary>
    public BranchCreateBuilder AsActive(bool active = true)
    {
        _active = active;
        return this;
    }


    /// <summary>
    ///     Sets working hours using builder pattern
    /// </summary>
    public BranchCreateBuilder WithWorkingHours(Action<WorkingHoursBuilder> configure)
    {
        // A fresh hours builder is used on each call, so a second call replaces the hours rather
        // than merging them. configure runs synchronously before Build.
        WorkingHoursBuilder workingHoursBuilder = new();
        configure(workingHoursBuilder);
        _workingHours = workingHoursBuilder.Build();
        return this;
    }

    /// <summary>
    ///     Sets maps IDs
    /// </summary>
    public BranchCreateBuilder WithMapsIds(string? googleMapsId = null, string? appleMapsId = null)
    {
        // Both IDs are overwritten on every call, so leaving one out resets it to null.
        _googleMapsId = googleMapsId;
        _appleMapsId = appleMapsId;
        return this;
    }

    /// <summary>
    ///     Adds custom metadata
    /// </summary>
    public BranchCreateBuilder WithMetadata(string key, object value)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(key);
        ArgumentNullException.ThrowIfNull(value);

        // Repeating a key overwrites the earlier value. The dictionary is handed to the
        // ResilienceContext as its Metadata.
        _metadata[key] = value;
        return this;
    }

    /// <summary>
    ///     DEPRECATED: URL-based images are not supported by the branch service.
    ///     Use WithImageFiles for image uploads.
    /// </summary>
    public BranchCreateBuilder WithImages(
        string? heroImage = null,
        string? bannerImage = null,
        params string[] photos)
    {
        // Only logs a warning; none of the arguments are stored.
        Logger?.LogWarning("WithImages is deprecated for URL-based images. " +
                           "The branch service does not support URL-based images in the request. " +
                           "Use WithImageFiles for image uploads.");

        // Calling this after an image method turns multipart off, so the stored images are not
        // sent and the request goes out as JSON.
        _useMultipart = false; // Force JSON mode since we can't encode URLs
        return this;
    }

    /// <summary>
    ///     Alias for backward compatibility - redirects to WithImages
    /// </summary>
    public BranchCreateBuilder WithImageUrls(
        string? heroImage = null,
        string? bannerImage = null,
        params string[] photos)
    {
        // Same effect as WithImages, including turning multipart mode off.
        return WithImages(heroImage, bannerImage, photos);
    }

    /// <summary>
    ///     Adds image files for hero, banner, and gallery photos using FileUpload
    /// </summary>
    public BranchCreateBuilder WithImageFiles(
        FileUpload? heroImage = null,
        FileUpload? bannerImage = null,
        params FileUpload[] photos)
    {
        // Hero and banner are replaced only when a non-null value is passed, so slots left out
        // keep their earlier images.
        if (heroImage != null)
        {
            // Validation throws before the field is assigned, so a rejected image leaves the
            // previous one in place.
            ValidateImageFile(heroImage, "hero image");
            _heroImageFile = heroImage;
            if (_autoDisposeFiles)
            {
                _disposables.Add(heroImage);
            }
        }

        if (bannerImage != null)
        {
            ValidateImageFile(bannerImage, "banner image");
            _bannerImageFile = bannerImage;
            if (_autoDisposeFiles)
            {
                _disposables.Add(bannerImage);
            }
        }

        // A non-empty photos array replaces any earlier gallery. Each item is validated in order
        // and labelled from 1, so the third is reported as photo 3. A failure partway through
        // leaves the items before it in the new list.
        if (photos.Length > 0)
        {
            _photoFiles = new List<FileUpload>();
            for (var i = 0; i < photos.Length; i++)
            {
                ValidateImageFile(photos[i], $"photo {i + 1}");
                _photoFiles.Add(photos[i]);
                if (_autoDisposeFiles)
                {
                    _disposables.Add(photos[i]);
                }
            }
        }

        // Set even when every argument is null; ExecuteCreateAsync then still picks JSON because
        // no image is stored.
        _useMultipart = true;
        return this;
    }

    /// <summary>
    ///     Adds image files from file paths
    /// </summary>
    public async Task<BranchCreateBuilder> WithImageFilesAsync(
        string? heroImagePath = null,
        string? bannerImagePath = null,
        params string[] photoPaths)
    {
        // Loads run concurrently, one task per non-blank hero or banner path. Photo paths are not
        // checked for blankness and are labelled from 0, for example photo_0.
        var tasks = new List<Task<(string type, FileUpload file)>>();

        if (!string.IsNullOrWhiteSpace(heroImagePath))
        {
            tasks.Add(LoadImageFileAsync(heroImagePath, "hero"));
        }

        if (!string.IsNullOrWhiteSpace(bannerImagePath))
        {
            tasks.Add(LoadImageFileAsync(bannerImagePath, "banner"));
        }

        if (photoPaths.Length > 0)
        {
            for (var i = 0; i < photoPaths.Length; i++)
            {
                var index = i;
                tasks.Add(LoadImageFileAsync(photoPaths[i], $"photo_{index}"));
            }
        }

        // WhenAll returns results in the order the tasks were added, so photos are appended in
        // path order. If any load fails, the awaited exception propagates and none of the results
        // are assigned.
        var results = await Task.WhenAll(tasks);

        foreach (var (type, file) in results)
        {
            switch (type)
            {
                case "hero":
                    _heroImageFile = file;
                    break;
                case "banner":
                    _bannerImageFile = file;
                    break;
                // Any label other than hero or banner is a photo, appended to the existing gallery
                // rather than replacing it.
                default:
                    _photoFiles ??= new List<FileUpload>();
                    _photoFiles.Add(file);
                    break;
            }

            if (_autoDisposeFiles)
            {
                _disposables.Add(file);
            }
        }

        _useMultipart = true;

        return this;
    }

    /// <summary>
    ///     Adds image files from byte arrays
    /// </summary>
    public BranchCreateBuilder WithImageBytes(
        (byte[] data, string fileName)? heroImage = null,
        (byte[] data, string fileName)? bannerImage = null,
        params (byte[] data, string fileName)[] photos)
    {
        // Byte-array images are checked for emptiness, size and file name but not content type,
        // unlike the upload and path methods.
        if (heroImage.HasValue)
        {
            ValidateImageData(heroImage.Value.data, heroImage.Value.fileName, "hero image");
            _heroImageFile = FileUpload.FromBytes(heroImage.Value.data, heroImage.Value.fileName);
            if (_autoDisposeFiles)
            {
                _disposables.Add(_heroImageFile);
            }
        }

        if (bannerImage.HasValue)
        {
            ValidateImageData(bannerImage.Value.data, bannerImage.Value.fileName, "banner image");
            _bannerImageFile = FileUpload.FromBytes(bannerImage.Value.data, bannerImage.Value.fileName);
            if (_autoDisposeFiles)
            {
                _disposables.Add(_bannerImageFile);
            }
        }

        if (photos.Length > 0)
        {
            // As in WithImageFiles, a non-empty array replaces the gallery.
            _photoFiles = new List<FileUpload>();
            for (var i = 0; i < photos.Length; i++)
            {
                ValidateImageData(photos[i].data, photos[i].fileName, $"photo {i + 1}");
                var fileUpload = FileUpload.FromBytes(photos[i].data, photos[i].fileName);
                _photoFiles.Add(fileUpload);
                if (_autoDisposeFiles)
                {
                    _disposables.Add(fileUpload);
                }
            }
        }

        _useMultipart = true;
        return this;
    }

    /// <summary>
    ///     Configures file auto-disposal
    /// </summary>
    public BranchCreateBuilder WithAutoDisposeFiles(bool autoDispose = true)
    {
        // Affects only uploads added after this call and whether Dispose acts; uploads already in
        // the bag stay registered.
        _autoDisposeFiles = autoDispose;
        return this;
    }

    /// <summary>
    ///     Configures upload options including timeout and retry behavior
    /// </summary>
    public BranchCreateBuilder WithUploadConfiguration(
        TimeSpan? timeout = null,
        int? maxRetries = null,
        bool? validateContent = null)
    {
        if (timeout.HasValue)
        {
            // Zero and negative timeouts are rejected while exactly one hour is allowed; for
            // example, 90 minutes throws.
            if (timeout.Value <= TimeSpan.Zero || timeout.Value > TimeSpan.FromHours(1))
            {
                throw new ArgumentOutOfRangeException(nameof(timeout), "Timeout must be between 0 and 1 hour");
            }

            _uploadTimeout = timeout.Value;
        }

        if (maxRetries.HasValue)
        {
            // The range is inclusive, so 0 turns off retries and 10 is the largest accepted value.
            if (maxRetries.Value < 0 || maxRetries.Value > 10)
            {
                throw new ArgumentOutOfRangeException(nameof(maxRetries), "Max retries must be between 0 and 10");
            }

            _maxRetries = maxRetries.Value;
        }

        if (validateContent.HasValue)
        {
            _validateImageContent = validateContent.Value;
        }

        return this;
    }

    /// <summary>
    ///     Executes the branch creation request with proper multipart or JSON routing
    /// </summary>
    protected override async Task<BranchResponse> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Timing and a fresh operation ID are taken before validation, so failures also report
        // elapsed time.
        var stopwatch = Stopwatch.StartNew();
        var operationId = Guid.NewGuid();

        try
        {
            // The validation context's check runs before ValidateRequest. Both are inside the try,
            // so their exceptions are also wrapped below.
            _validationContext.ThrowIfInvalid();
            ValidateRequest();

            // The method label is only for logging; the actual route is decided again inside
            // ExecuteCreateAsync.
            var method = _useMultipart ? "multipart" : "JSON";
            // The resilience call below keys the operation by branch ID and passes the builder's
            // metadata, timeout and retry limit. The delegate it receives calls
            // ExecuteCreateAsync.
            Logger?.LogDebug($"Starting branch creation {operationId} for {_ivId} using {method} method");

            // Execute with resilience policy
            var result = await _resiliencePolicy.ExecuteAsync(
                async ct => await ExecuteCreateAsync(ct),
                cancellationToken,
                new ResilienceContext
                {
                    OperationKey = $"branch_create_{_ivId}",
                    Metadata = _metadata,
                    Timeout = _uploadTimeout,
                    MaxRetries = _maxRetries
                });

            Logger?.LogInformation(
                "Branch creation {OperationId} completed successfully in {ElapsedMs}ms",
                operationId, stopwatch.ElapsedMilliseconds);

            return result;
        }
        catch (Exception ex)
        {
            Logger?.LogError($"Branch creation {operationId} failed after {stopwatch.ElapsedMilliseconds}ms");
            // Every failure, including validation and cancellation, is rethrown as an operation
            // exception. It carries the original as inner exception and the measured duration.
            throw new CalrezoOperationException($"Failed to create branch {_ivId}", ex)
            {
                OperationName = "CreateAsync",
                OperationDuration = stopwatch.Elapsed
            };
        }
    }

    /// <summary>
    ///     Executes the actual branch creation with proper method routing
    /// </summary>
    private async Task<BranchResponse> ExecuteCreateAsync(CancellationToken cancellationToken)
    {
        // Route to appropriate method based on whether files are present
        if (_useMultipart)
        {
            // Multipart is used only when the flag is set and at least one image exists. For
            // example, WithImageBytes called with no arguments sets the flag but stores nothing,
            // so JSON is sent.
            var hasFiles = _heroImageFile != null ||
                           _bannerImageFile != null ||
                           (_photoFiles?.Count > 0);

            if (hasFiles)
            {
                return await ExecuteMultipartAsync(cancellationToken);
            }
        }

        return await ExecuteJsonAsync(cancellationToken);
    }

    /// <summary>
    ///     Handles multipart request for file uploads
    /// </summary>
    private async Task<BranchResponse> ExecuteMultipartAsync(CancellationToken cancellationToken)
    {
        // Carries the same fields as the JSON request plus the three image slots.
        var request = new BranchMultipartRequest
        {
            IvId = _ivId,
            NameEn = _nameEn,
            NameAr = _nameAr,
            Location = _location,
            Email = _email,
            Status = _status,
            Active = _active,
            WorkingHours = _workingHours,
            HeroImage = _heroImageFile,
            BannerImage = _bannerImageFile,
            Photos = _photoFiles?.ToList(), // Create a copy to avoid disposal issues
            GoogleMapsId = _googleMapsId,
            AppleMapsId = _appleMapsId
        };

        try
        {
            Logger?.LogInformation(
                "Creating branch {BranchId} with multipart request containing {ImageCount} images",
                _ivId, CountImages(request));

            // Use the service's multipart method
            var response = await _service.CreateWithImagesAsync(request, cancellationToken);

            return response;
        }
        finally
        {
            // Always dispose the request (which disposes the files)
            request.Dispose();
        }
    }

    /// <summary>
    ///     Handles JSON request for non-file uploads
    /// </summary>
    private async Task<BranchResponse> ExecuteJsonAsync(CancellationToken cancellationToken)
    {
        // Image fields are not part of this request, so any stored images are left out when this
        // path is taken.
        var request = new BranchRequest
        {
            IvId = _ivId,
            NameEn = _nameEn,
            NameAr = _nameAr,
            Location = _location,
            Email = _email,
            Status = _status,
            Active = _active,
            WorkingHours = _workingHours,
            GoogleMapsId = _googleMapsId,
            AppleMapsId = _appleMapsId
        };

        Logger?.LogInformation("Creating branch {BranchId} with JSON request", _ivId);

        // Use the service's JSON method
        var response = await _service.CreateAsync(request, cancellationToken);

        return response;
    }

    /// <summary>
    ///     Registers core validation rules
    /// </summary>
    private void RegisterCoreValidations()
    {
        // These rules are handed to the base class and read the fields lazily, so they see values
        // set after construction.
        Validate(
            () => Task.FromResult(!string.IsNullOrWhiteSpace(_ivId)),
            "Branch ID is required");

        Validate(
            () => Task.FromResult(!string.IsNullOrWhiteSpace(_nameEn)),
            "English name is required");

        Validate(
            () => Task.FromResult(!string.IsNullOrWhiteSpace(_nameAr)),
            "Arabic name is required");

        // Requires both coordinates to be non-zero, so (0, 0), (0, 30) and (25, 0) all fail, and a
        // missing location fails too.
        Validate(
            () => Task.FromResult(_location != null && _location.Lat != 0 && _location.Lon != 0),
            "Valid location is required");
    }

    /// <summary>
    ///     Validates the request
    /// </summary>
    private void ValidateRequest()
    {
        // Collects every missing field before throwing, so one exception lists all the problems,
        // joined with commas.
        var errors = new List<string>();

        if (string.IsNullOrWhiteSpace(_ivId))
        {
            errors.Add("Branch ID is required");
        }

        if (string.IsNullOrWhiteSpace(_nameEn))
        {
            errors.Add("English name is required");
        }

        if (string.IsNullOrWhiteSpace(_nameAr))
        {
            errors.Add("Arabic name is required");
        }

        // Unlike the core rule, a null location passes here; only exactly (0, 0) is flagged.
        if (_location != null && _location.Lat == 0 && _location.Lon == 0)
        {
            errors.Add("Valid location is required");
        }

        if (errors.Count > 0)
        {
            // Each message serves as both key and value of the error dictionary. The messages are
            // distinct, so keys cannot clash.
            throw new CalrezoValidationException($"Branch validation failed: {string.Join(", ", errors)}",
                errors.ToDictionary(e => e, e => (object)e));
        }
    }

    /// <summary>
    ///     Validates image file size and type
    /// </summary>
    private static void ValidateImageFile(FileUpload file, string imageName)
    {
        // Common image MIME types
        var allowedTypes = new[] { "image/jpeg", "image/png", "image/gif", "image/webp" };

        // Size is checked before type, so an oversized file of a wrong type reports only the size
        // error.
        if (file.ContentLength > ImageSizeLimit)
        {
            throw new ArgumentException($"{imageName} exceeds maximum size of {ImageSizeLimit / 1024 / 1024}MB");
        }

        // The content type is lowercased before comparing, so IMAGE/PNG is accepted. It must
        // exactly match one of the four listed types.
        if (!Array.Exists(allowedTypes, t => t == file.ContentType.ToLowerInvariant()))
        {
            throw new ArgumentException(
                $"{imageName} has invalid content type. Allowed types: {string.Join(", ", allowedTypes)}");
        }
    }

    /// <summary>
    ///     Validates raw byte array image data
    /// </summary>
    private static void ValidateImageData(byte[] data, string fileName, string imageName)
    {
        // Empty data is rejected before the size check, and a file name is required as well.
        if (data == null || data.Length == 0)
        {
            throw new ArgumentException($"{imageName} data cannot be empty");
        }

        if (data.Length > ImageSizeLimit)
        {
            throw new ArgumentException($"{imageName} exceeds maximum size of {ImageSizeLimit / 1024 / 1024}MB");
        }

        if (string.IsNullOrWhiteSpace(fileName))
        {
            throw new ArgumentException($"{imageName} filename cannot be empty");
        }
    }

    /// <summary>
    ///     Loads an image file from disk with validation
    /// </summary>
    private async Task<(string type, FileUpload file)> LoadImageFileAsync(string filePath, string type)
    {
        try
        {
            // The file read runs on the thread pool. The label passed in becomes both the
            // validation name and the tuple's type tag.
            var fileUpload = await Task.Run(() => FileUpload.FromFile(filePath));
            ValidateImageFile(fileUpload, type);
            return (type, fileUpload);
        }
        catch (FileNotFoundException)
        {
            // Missing-file and access errors get specific messages without an inner exception. Any
            // other failure, including a validation error from ValidateImageFile, is wrapped with
            // the original as inner exception.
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

    /// <summary>
    ///     Validates email format using .NET's built-in validation
    /// </summary>
    private static bool IsValidEmail(string email)
    {
        try
        {
            var addr = new MailAddress(email);
            return addr.Address == email;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    ///     Counts total images in multipart request
    /// </summary>
    private static int CountImages(BranchMultipartRequest request)
    {
        // Counts the hero and banner as one each, plus every photo; for example, a hero with three
        // photos gives 4. Used only for the log message.
        var count = 0;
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
}
