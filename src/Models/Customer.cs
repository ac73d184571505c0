using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using ObleNia.Converters;

namespace ObleNia.Models;

/// <summary>
/// Represents a customer record to be used with Calrezo Api.
/// </summary>
public sealed record Customer
{
    /// <summary>
    /// Backing fields let the init accessors store normalized values in place of the raw input.
    /// </summary>
    private readonly string _email = string.Empty;
    private readonly string _phone = string.Empty;

    /// <summary>
    /// The id of the customer.
    /// </summary>
    [JsonPropertyName("id")]
    [RegularExpression(@"^[a-zA-Z0-9]{10,24}$", ErrorMessage = "Invalid customer ID format")]
    public required string Id { get; init; } = string.Empty;


    /// <summary>
    /// The first name of the customer
    /// </summary>
    [JsonPropertyName("first_name")]
    [Required(ErrorMessage = "First name is required")]
    [MaxLength(200, ErrorMessage = "First name cannot exceed 200 characters")]
    [MinLength(1, ErrorMessage = "First name cannot be empty")]
    public required string FirstName { get; init; } = string.Empty;


    /// <summary>
    /// The last name of the customer
    /// </summary>
    [JsonPropertyName("last_name")]
    [Required(ErrorMessage = "Last name is required")]
    [MaxLength(200, ErrorMessage = "Last name cannot exceed 200 characters")]
    [MinLength(1, ErrorMessage = "Last name cannot be empty")]
    public required string LastName { get; init; } = string.Empty;

    /// <summary>
    /// The email of the customer.
    /// </summary>
    [JsonPropertyName("email")]
    [EmailAddress(ErrorMessage = "Invalid email format")]
    [MaxLength(254, ErrorMessage = "Email cannot exceed 254 characters")]
    public string Email
    {
        get => string.IsNullOrEmpty(_email) ? null! : _email;
        init => _email = value?.Trim().ToLowerInvariant() ?? string.Empty;
    }


    /// <summary>
    /// The phone number of the customer.
    /// </summary>
    [JsonPropertyName("phone")]
    [Phone(ErrorMessage = "Invalid phone number format")]
    [MaxLength(50, ErrorMessage = "Phone number cannot exceed 50 characters")]
    public string Phone
    {
        get => string.IsNullOrEmpty(_phone) ? null! : _phone;
        // Input is normalized on init, so the Phone and MaxLength checks see the stripped form.
        init => _phone = NormalizePhoneNumber(value);
    }

    /// <summary>
    /// The birthdate of the customer. In ISO-8601 format.
    /// </summary>
    [JsonPropertyName("birthdate")]
    [RegularExpression(@"^\d{4}-\d{2}-\d{2}(T\d{2}:\d{2}:\d{2}(\.\d{3})?Z?)?$", 
        ErrorMessage = "Birthdate must be in ISO 8601 format")]
    public string? Birthdate { get; init; }

    /// <summary>
    /// The gender of the customer.
    /// </summary>
    [JsonPropertyName("gender")]
    [RegularExpression(@"^(male|female|other|)$", 
        ErrorMessage = "Gender must be 'male', 'female', 'other', or empty")]
    public string? Gender { get; init; }

    /// <summary>
    /// The type of the customer.
    /// </summary>
    [JsonPropertyName("type")]
    [RegularExpression(@"^(individual|corporate|vip|)$", 
        ErrorMessage = "Type must be 'individual', 'corporate', 'vip', or empty")]
    public string? Type { get; init; }

    /// <summary>
    /// The status of the customer.
    /// </summary>
    [JsonPropertyName("status")]
    [RegularExpression(@"^(active|inactive|pending|banned|)$", 
        ErrorMessage = "Status must be 'active', 'inactive', 'pending', 'banned', or empty")]
    public string? Status { get;init; }

    /// <summary>
    /// The id of the organization that the customer belongs to.
    /// </summary>
    [JsonPropertyName("organization_id")]
    [Required(ErrorMessage = "Organization ID is required")]
    public required string OrganizationId { get; init; } = string.Empty;

    /// <summary>
    /// The date the customer was created (read-only).
    /// </summary>
    [JsonPropertyName("created")]
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Created { get; init; }


    /// <summary>
    /// The date the customer was last updated.
    /// </summary>
    [JsonPropertyName("updated")]
    [JsonConverter(typeof(CalrezoDateTimeConverter))]
    public DateTime Updated { get; init; }

    /// <summary>
    /// A list of addresses for the customer linked to the customer.
    /// </summary>
    [JsonPropertyName("addresses")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public IReadOnlyList<CustomerAddress>? Addresses { get; init; }

    /// <summary>
    /// A list of groups the client belongs to linked to the customer.
    /// </summary>
    [JsonPropertyName("groups")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public IReadOnlyList<CustomerGroup>? Groups { get; init; }

    // Computed properties
    [JsonIgnore]
    public string FullName => $"{FirstName} {LastName}".Trim();

    /// <summary>
    /// The comparison ignores case, and a null or empty Status gives false.
    /// </summary>
    [JsonIgnore]
    public bool IsActive => string.Equals(Status, "active", StringComparison.OrdinalIgnoreCase);


    /// <summary>
    /// Validates data annotations on all properties, then checks that the customer's age is between
    /// 0 and 150. Returns true with null results when valid, or false with the list of failures.
    /// </summary>
    public bool TryValidate([NotNullWhen(false)] out IList<ValidationResult>? validationResults)
    {
        validationResults = new List<ValidationResult>();
        var context = new ValidationContext(this);
        
        // Attribute checks run first and return early, so the age rule is only applied once every
        // field format has passed.
        if (!Validator.TryValidateObject(this, context, validationResults, validateAllProperties: true))
            return false;

        // Custom validation
        if (!string.IsNullOrEmpty(Birthdate) && TryParseBirthdate(out var birthDate))
        {
            var age = CalculateAge(birthDate);
            // A birthdate in the future yields a negative age, so it fails here too.
            if (age < 0 || age > 150)
            {
                validationResults.Add(new ValidationResult(
                    "Invalid birthdate - age must be between 0 and 150 years", ["Birthdate"]));
            }
        }
        
        // An empty list becomes null so the out value is null exactly when validation succeeds,
        // matching the NotNullWhen(false) contract.
        validationResults = validationResults.Count == 0 ? null : validationResults;
        return validationResults == null;
    }



    // Normalize phone number
    private static string NormalizePhoneNumber(string phone)
    {
        // Null or whitespace-only input becomes an empty string.
        if (string.IsNullOrWhiteSpace(phone))
            return string.Empty;
        // Only spaces, hyphens and parentheses are removed, so "(555) 123-4567" becomes
        // "5551234567". A leading "+" and any other characters are kept.
        return phone
            .Replace(" ", "")
            .Replace("-", "")
            .Replace("(", "")
            .Replace(")", "")
            .Trim();
    }
    
    // Parse birthdate
    private bool TryParseBirthdate(out DateTime birthDate)
    {
        // If parsing fails, no age error is added and the birthdate is checked only by its
        // pattern.
        return DateTime.TryParse(this.Birthdate, out birthDate);
    }
    
    // Calculate age
    private static int CalculateAge(DateTime birthDate)
    {
        // The age is measured against the UTC date, so near midnight it can differ by a day from
        // local time.
        var today = DateTime.UtcNow.Date;
        var age = today.Year - birthDate.Year;
        // Subtract a year if this year's birthday is still ahead. Example: born 2000-06-15 and
        // today 2024-03-01 gives 24, then 23.
        if (birthDate.Date > today.AddYears(-age)) age--;
        return age;
    }
}
