using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
///     Represents a branch request payload for multipart form data submission.
///     This class contains properties that can accommodate image uploads via multipart forms.
///     The core branch properties are inherited from BranchRequestBase to ensure consistency.
/// </summary>
public sealed class BranchMultipartRequest : BranchRequestBase
{
    /// <summary>
    ///     Gets or sets the hero image for multipart uploads.
    /// </summary>
    [JsonIgnore]
    public FileUpload? HeroImage { get; set; }

    /// <summary>
    ///     Gets or sets the banner image for multipart uploads.
    /// </summary>
    [JsonIgnore]
    public FileUpload? BannerImage { get; set; }

    /// <summary>
    ///     Gets or sets the photos for multipart uploads.
    /// </summary>
    [JsonIgnore]
    public List<FileUpload>? Photos { get; set; }

    /// <summary>
    ///     Validates the multipart request including file upload constraints.
    /// </summary>
    public override IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // First validate the base properties
        foreach(var result in base.Validate(validationContext))
        {
            // Base errors come first, so working-hours and name errors come before the image
            // errors.
            yield return result;
        }

        // Validate hero image if present
        if(HeroImage?.ContentLength > 10_485_760L)
        {
            yield return new ValidationResult(
                "Hero image exceeds maximum size of 10MB",
                [nameof(HeroImage)]);
        }

        // Validate banner image if present
        if(BannerImage?.ContentLength > 10_485_760L)
        {
            yield return new ValidationResult(
                "Banner image exceeds maximum size of 10MB",
                [nameof(BannerImage)]);
        }

        // Validate photos if present
        if(Photos != null)
        {
            // When there are more than 20 photos, only the count error is reported and the
            // per-photo size checks are skipped.
            if(Photos.Count > 20)
            {
                yield return new ValidationResult(
                    $"Maximum 20 photos allowed, but {Photos.Count} were provided",
                    [nameof(Photos)]);
            }
            else
            {
                for(var i = 0; i < Photos.Count; i++)
                {
                    if(Photos[i].ContentLength > 10_485_760L)
                    {
                        // The message numbers photos from 1, while the member name keeps the
                        // 0-based index, so "Photo 3" maps to "Photos[2]".
                        yield return new ValidationResult(
                            $"Photo {i + 1} exceeds maximum size of 10MB",
                            [$"{nameof(Photos)}[{i}]"]);
                    }
                }
            }
        }
    }

    /// <summary>
    ///     Disposes of the multipart request and all file upload resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if(disposing)
        {
            // Uploads added through the builder are also tracked by the base class, so they get
            // Dispose called twice, once here and once from the base list.
            HeroImage?.Dispose();
            BannerImage?.Dispose();
            Photos?.ForEach(p => p.Dispose());
        }

        // The base call comes last, so its _disposed guard runs only after these uploads have been
        // disposed.
        base.Dispose(disposing);
    }
}
