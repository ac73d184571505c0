using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
///     Represents a branch request payload for creating or updating a restaurant location.
///     This is the shared base class containing properties common to both JSON and multipart requests.
/// </summary>
public abstract class BranchRequestBase : IValidatableObject, IDisposable
{
    /// <summary>
    /// IvId allows at most 100 characters, limited to letters, digits, hyphens and underscores. For
    /// example, "br-01_A" passes and "br 01" fails.
    /// </summary>
    [JsonPropertyName("iv_id")]
    [Required(ErrorMessage = "Branch IV ID is required")]
    [MaxLength(100)]
    [RegularExpression(@"^[A-Za-z0-9\-_]+$",
        ErrorMessage = "IV ID can only contain alphanumeric characters, hyphens, and underscores")]
    public string IvId { get; set; } = string.Empty;

    [JsonPropertyName("name_en")]
    [Required(ErrorMessage = "English name is required")]
    [MaxLength(500)]
    [MinLength(2)]
    public string NameEn { get; set; } = string.Empty;

    [JsonPropertyName("name_ar")]
    [Required(ErrorMessage = "Arabic name is required")]
    [MaxLength(500)]
    [MinLength(2)]
    public string NameAr { get; set; } = string.Empty;

    /// <summary>
    /// Location defaults to a new instance, so Required never fails for it unless the property is
    /// set to null.
    /// </summary>
    [JsonPropertyName("location")]
    [Required(ErrorMessage = "Location is required")]
    public Location Location { get; set; } = new();

    [JsonPropertyName("status")]
    [JsonConverter(typeof(JsonStringEnumConverter<BranchStatus>))]
    public BranchStatus? Status { get; set; }

    /// <summary>
    /// Active defaults to true, so a request is active unless WithActive(false) is called.
    /// </summary>
    [JsonPropertyName("active")] public bool Active { get; set; } = true;

    [JsonPropertyName("email")]
    [EmailAddress(ErrorMessage = "Invalid email format")]
    [MaxLength(255)]
    public string? Email { get; set; }

    [JsonPropertyName("google_maps_id")]
    [MaxLength(255)]
    public string? GoogleMapsId { get; set; }

    [JsonPropertyName("apple_maps_id")]
    [MaxLength(255)]
    public string? AppleMapsId { get; set; }

    [JsonPropertyName("working_hours")]
    public WorkingHours? WorkingHours { get; set; }

    [JsonPropertyName("is_primary")]
    public bool? IsPrimary { get; set; }

    /// <summary>
    /// VendorIds is serialized as a JSON object keyed by string.
    /// </summary>
    [JsonPropertyName("vendor_ids")]
    public Dictionary<string, string>? VendorIds { get; set; }

    /// <summary>
    ///     Disposes of the request and any tracked resources.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    ///     Implements the IValidatableObject interface for complex validation scenarios.
    /// </summary>
    public virtual IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // Validate working hours if present
        if(WorkingHours != null)
        {
            foreach(var vre in WorkingHours.Validate())
            {
                yield return vre;
            }
        }

        // With the Required attributes on both names, this check only adds a second error when
        // both names are blank.
        if(string.IsNullOrWhiteSpace(NameEn) && string.IsNullOrWhiteSpace(NameAr))
        {
            yield return new ValidationResult("At least one name (English or Arabic) must be provided",
                [nameof(NameEn), nameof(NameAr)]);
        }
    }

    /// <summary>
    /// Tracked disposables are released in the order they were added.
    /// </summary>
    private readonly List<IDisposable> _disposables = [];

    /// <summary>
    ///     Tracks a disposable resource for automatic disposal when the request is disposed.
    ///     Taking ownership of the disposable ensures proper resource management.
    /// </summary>
    /// <param name="disposable">The disposable resource to track</param>
    internal void TrackDisposable(IDisposable disposable)
    {
        _disposables.Add(disposable);
    }

    /// <summary>
    ///     Protected virtual dispose method for proper disposal pattern implementation.
    /// </summary>
    /// <param name="disposing">True if disposing managed resources, false if finalizing</param>
    protected virtual void Dispose(bool disposing)
    {
        // The _disposed flag makes a second Dispose call do nothing.
        if(_disposed)
        {
            return;
        }

        if(disposing)
        {
            // Dispose managed resources
            foreach(var disposable in _disposables)
            {
                disposable.Dispose();
            }

            // The list is cleared after disposal so the request no longer holds references to
            // released uploads.
            _disposables.Clear();
        }

        _disposed = true;
    }

    private bool _disposed;
}
