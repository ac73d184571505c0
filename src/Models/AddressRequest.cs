namespace ObleNia.Models;

using System.Text.RegularExpressions;

/// <summary>
/// Request to link an address to a customer account
/// </summary>
public sealed record AddressRequest
{
    private readonly string _label = string.Empty;
    private readonly string _addressLine1 = string.Empty;
    private readonly string _city = string.Empty;
    private readonly string _state = string.Empty;
    private readonly string _country = string.Empty;

    /// <summary>
    /// Human-readable label for this address (e.g., "Home", "Office")
    /// </summary>
    public required string Label { get => _label; init => _label = value?.Trim() ?? throw new ArgumentNullException(nameof(Label)); }

    /// <summary>
    /// Street address, including street number and name
    /// </summary>
    public required string AddressLine1 { get => _addressLine1; init => _addressLine1 = value?.Trim() ?? throw new ArgumentNullException(nameof(AddressLine1)); }

    /// <summary>
    /// Additional address details (optional)
    /// </summary>
    public string? AddressLine2 { get; init; }

    /// <summary>
    /// City name
    /// </summary>
    public required string City { get => _city; init => _city = value?.Trim() ?? throw new ArgumentNullException(nameof(City)); }

    /// <summary>
    /// State/province name
    /// </summary>
    public required string State { get => _state; init => _state = value?.Trim() ?? throw new ArgumentNullException(nameof(State)); }

    /// <summary>
    /// Two-letter ISO country code (e.g., SY, US, IN)
    /// </summary>
    public required string Country { get => _country; init => _country = NormalizeCountryCode(value); }

    /// <summary>
    /// Whether this is the default shipping address for the customer
    /// </summary>
    public bool IsDefault { get; init; }

    /// <summary>
    /// Validates the request data
    /// </summary>
    /// <param name="errors">List of validation errors</param>
    /// <returns>True if all validations pass</returns>
    public bool IsValid(out IReadOnlyList<string> errors)
    {
        // Collects every failure instead of stopping at the first, so callers can show them all
        // together.
        var validationErrors = new List<string>();

        // Label validation
        if (string.IsNullOrWhiteSpace(Label))
        {
            validationErrors.Add("Label is required");
        }
        else if (Label.Length > 50)
        {
            validationErrors.Add("Label must not exceed 50 characters");
        }

        // AddressLine1 validation
        if (string.IsNullOrWhiteSpace(AddressLine1))
        {
            validationErrors.Add("Address line 1 is required");
        }
        else if (AddressLine1.Length > 200)
        {
            validationErrors.Add("Address line 1 must not exceed 200 characters");
        }

        // AddressLine2 validation
        if (!string.IsNullOrWhiteSpace(AddressLine2) && AddressLine2.Length > 200)
        {
            validationErrors.Add("Address line 2 must not exceed 200 characters");
        }

        // City validation
        if (string.IsNullOrWhiteSpace(City))
        {
            validationErrors.Add("City is required");
        }
        else if (City.Length > 100)
        {
            validationErrors.Add("City must not exceed 100 characters");
        }

        // State validation
        if (string.IsNullOrWhiteSpace(State))
        {
            validationErrors.Add("State is required");
        }
        else if (State.Length > 100)
        {
            validationErrors.Add("State must not exceed 100 characters");
        }

        // Country validation
        if (string.IsNullOrWhiteSpace(Country))
        {
            validationErrors.Add("Country is required");
        }
        else if (Country.Length != 2)
        {
            validationErrors.Add("Country must be a 2-letter ISO code");
        }
        else if (!Regex.IsMatch(Country, "^[A-Z]{2}$"))
        {
            validationErrors.Add("Country must contain only uppercase letters");
        }

        errors = validationErrors;
        return validationErrors.Count == 0;
    }

    /// <summary>
    /// Example: " sy " trims to "sy" and returns "SY"; "USA" throws because its trimmed length is
    /// 3.
    /// </summary>
    private static string NormalizeCountryCode(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            // Whitespace-only input is reported as null, with Country as the parameter name.
            throw new ArgumentNullException(nameof(Country), "Country code is required");
        }
        var trimmed = value.Trim();
        if (trimmed.Length != 2)
        {
            throw new ArgumentException("Country code must be exactly 2 characters", nameof(Country));
        }
        return trimmed.ToUpperInvariant();
    }
}
