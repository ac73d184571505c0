using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Text.Json.Serialization;
using ObleNia.Exceptions;

namespace ObleNia.Models;

/// <summary>
///     Represents a branch request payload for creating or updating a restaurant location.
/// </summary>
public sealed class BranchRequest : BranchRequestBase;

/// <summary>
///     Builder class for creating BranchRequest instances with fluent API pattern and validation.
///     Specific builder for regular JSON branch requests using type-safe generics.
/// </summary>
public sealed class BranchRequestBuilder<T> where T : BranchRequestBase, new()
{
    /// <summary>
    /// The builder owns a single request instance and returns that same object from Build, so
    /// reusing a builder after Build changes a request that was already handed out.
    /// </summary>
    private readonly T _request = new();
    /// <summary>
    /// Validation errors build up across Build calls and are never cleared, so a second Build after
    /// a failure reports the old errors again.
    /// </summary>
    private readonly List<ValidationResult> _validationErrors = [];

    /// <summary>
    ///     Sets the IV ID for the branch.
    ///     Inherited from BranchRequestBase and applies to both request types.
    /// </summary>
    public BranchRequestBuilder<T> WithIvId(string ivId)
    {
        // Null or whitespace is rejected here with ArgumentException, before any attribute
        // validation runs in Build.
        ArgumentException.ThrowIfNullOrWhiteSpace(ivId);
        _request.IvId = ivId;
        return this;
    }

    /// <summary>
    ///     Sets the English name for the branch.
    ///     Inherited from BranchRequestBase and applies to both request types.
    /// </summary>
    public BranchRequestBuilder<T> WithNameEn(string nameEn)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(nameEn);
        _request.NameEn = nameEn;
        return this;
    }

    /// <summary>
    ///     Sets the Arabic name for the branch.
    ///     Inherited from BranchRequestBase and applies to both request types.
    /// </summary>
    public BranchRequestBuilder<T> WithNameAr(string nameAr)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(nameAr);
        _request.NameAr = nameAr;
        return this;
    }

    /// <summary>
    ///     Sets the geographical location coordinates.
    ///     Inherited from BranchRequestBase and applies to both request types.
    /// </summary>
    public BranchRequestBuilder<T> WithLocation(double lat, double lon)
    {
        // Coordinates are not range-checked here, and Location carries no validation attributes in
        // this view.
        _request.Location = new Location { Lat = lat, Lon = lon };
        return this;
    }

    /// <summary>
    ///     Sets the geographical location using an Location object.
    ///     Inherited from BranchRequestBase and applies to both request types.
    /// </summary>
    public BranchRequestBuilder<T> WithLocation(Location location)
    {
        ArgumentNullException.ThrowIfNull(location);
        _request.Location = location;
        return this;
    }

    /// <summary>
    ///     Sets the branch status.
    ///     Inherited from BranchRequestBase and applies to both request types.
    /// </summary>
    public BranchRequestBuilder<T> WithStatus(BranchStatus status)
    {
        _request.Status = status;
        return this;
    }

    /// <summary>
    ///     Sets whether the branch is active.
    ///     Inherited from BranchRequestBase and applies to both request types.
    /// </summary>
    public BranchRequestBuilder<T> WithActive(bool active)
    {
        _request.Active = active;
        return this;
    }

    /// <summary>
    ///     Sets the email address for the branch.
    ///     Inherited from BranchRequestBase and applies to both request types.
    /// </summary>
    public BranchRequestBuilder<T> WithEmail(string email)
    {
        // Email and the map ids are stored without checks here; their format and length rules are
        // enforced only in Build.
        _request.Email = email;
        return this;
    }

    /// <summary>
    ///     Sets the Google Maps ID for the branch.
    ///     Inherited from BranchRequestBase and applies to both request types.
    /// </summary>
    public BranchRequestBuilder<T> WithGoogleMapsId(string googleMapsId)
    {
        _request.GoogleMapsId = googleMapsId;
        return this;
    }

    /// <summary>
    ///     Sets the Apple Maps ID for the branch.
    ///     Inherited from BranchRequestBase and applies to both request types.
    /// </summary>
    public BranchRequestBuilder<T> WithAppleMapsId(string appleMapsId)
    {
        _request.AppleMapsId = appleMapsId;
        return this;
    }

    /// <summary>
    ///     Sets the working hours for the branch using a WorkingHours object.
    ///     Inherited from BranchRequestBase and applies to both request types.
    /// </summary>
    public BranchRequestBuilder<T> WithWorkingHours(WorkingHours workingHours)
    {
        _request.WorkingHours = workingHours;
        return this;
    }

    /// <summary>
    ///     Sets the hero image for the branch.
    ///     Only available for multipart branch requests.
    /// </summary>
    public BranchRequestBuilder<T> WithHeroImage(string filePath)
    {
        // On a non-multipart request the image methods do nothing and return the builder, so a
        // caller gets no signal that the image was dropped.
        if(_request is not BranchMultipartRequest multipartRequest)
        {
            return this;
        }

        var upload = FileUpload.FromFile(filePath);
        multipartRequest.HeroImage = upload;
        // The request takes ownership of the upload, and disposing the request releases its file
        // handle or stream.
        _request.TrackDisposable(upload);
        return this;
    }

    /// <summary>
    ///     Sets the hero image from a stream.
    ///     Only available for multipart branch requests.
    /// </summary>
    public BranchRequestBuilder<T> WithHeroImage(Stream stream, string fileName, string? contentType = null)
    {
        if(_request is not BranchMultipartRequest multipartRequest)
        {
            return this;
        }

        // The trailing true is passed to FileUpload for the caller's stream; this code does not
        // show what FileUpload does with it.
        var upload = new FileUpload(stream, fileName, contentType, true);
        multipartRequest.HeroImage = upload;
        _request.TrackDisposable(upload);
        return this;
    }

    /// <summary>
    ///     Sets the banner image for the branch.
    ///     Only available for multipart branch requests.
    /// </summary>
    public BranchRequestBuilder<T> WithBannerImage(string filePath)
    {
        if(_request is not BranchMultipartRequest multipartRequest)
        {
            return this;
        }

        var upload = FileUpload.FromFile(filePath);
        multipartRequest.BannerImage = upload;
        _request.TrackDisposable(upload);
        return this;
    }

    /// <summary>
    ///     Sets the banner image from a stream.
    ///     Only available for multipart branch requests.
    /// </summary>
    public BranchRequestBuilder<T> WithBannerImage(Stream stream, string fileName, string? contentType = null)
    {
        if(_request is not BranchMultipartRequest multipartRequest)
        {
            return this;
        }

        var upload = new FileUpload(stream, fileName, contentType, true);
        multipartRequest.BannerImage = upload;
        _request.TrackDisposable(upload);
        return this;
    }

    /// <summary>
    ///     Adds a photo to the branch.
    ///     Only available for multipart branch requests.
    /// </summary>
    public BranchRequestBuilder<T> AddPhoto(string filePath)
    {
        if(_request is not BranchMultipartRequest multipartRequest)
        {
            return this;
        }

        // The photo list is created on first use, so Photos stays null when no photo was added.
        multipartRequest.Photos ??= [];
        var upload = FileUpload.FromFile(filePath);
        multipartRequest.Photos.Add(upload);
        _request.TrackDisposable(upload);
        return this;
    }

    /// <summary>
    ///     Adds a photo from a stream.
    ///     Only available for multipart branch requests.
    /// </summary>
    public BranchRequestBuilder<T> AddPhoto(Stream stream, string fileName, string? contentType = null)
    {
        if(_request is not BranchMultipartRequest multipartRequest)
        {
            return this;
        }

        multipartRequest.Photos ??= [];
        var upload = new FileUpload(stream, fileName, contentType, true);
        multipartRequest.Photos.Add(upload);
        _request.TrackDisposable(upload);
        return this;
    }

    /// <summary>
    ///     Adds multiple photos to the branch.
    ///     Only available for multipart branch requests.
    /// </summary>
    public BranchRequestBuilder<T> AddPhotos(params string[] filePaths)
    {
        // A null array throws here, and each path goes through AddPhoto, so on a non-multipart
        // request every path is ignored.
        foreach(var filePath in filePaths)
        {
            AddPhoto(filePath);
        }

        return this;
    }

    /// <summary>
    ///     Builds and returns the validated BranchRequest instance.
    /// </summary>
    /// <returns>A valid BranchRequest instance</returns>
    /// <exception cref="CalrezoValidationException">Thrown when validation fails</exception>
    public T Build()
    {
        // Validate the request
        var validationContext = new ValidationContext(_request);
        var validationResults = new List<ValidationResult>();

        // Passing true for validateAllProperties runs every attribute check, not only Required.
        if(!Validator.TryValidateObject(_request, validationContext, validationResults, true))
        {
            _validationErrors.AddRange(validationResults);
        }

        // Additional custom validation. TryValidateObject already ran it when the attribute checks
        // passed, so results it reported are not added twice.
        var customValidationResults = _request.Validate(validationContext)
            .Where(r => !validationResults.Any(v => v.ErrorMessage == r.ErrorMessage)).ToList();
        if(customValidationResults.Count > 0)
        {
            _validationErrors.AddRange(customValidationResults);
        }

        if(_validationErrors.Count > 0)
        {
            // Create the message content from errors
            var errorMessage = string.Join("; ", _validationErrors.Select(r => r.ErrorMessage));

            // Create the exception with structured errors and proper message
            var structuredErrors = _validationErrors.Select(r => new ValidationError(
                    r.MemberNames.FirstOrDefault() ?? "Unknown",
                    r.ErrorMessage ?? "Unknown error")).ToList();

            // The message joins every error with "; ". Structured errors take the first member
            // name, or "Unknown" when there is none.
            throw new CalrezoValidationException("Branch request validation failed: " + errorMessage,
                (List<ValidationError>?)null)
            {
                ValidationErrors = structuredErrors.AsReadOnly()
            };
        }

        return _request;
    }
}
