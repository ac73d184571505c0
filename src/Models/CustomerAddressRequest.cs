namespace ObleNia.Models;

/// <summary>
/// Request to create or update a customer address
/// </summary>
public sealed record CustomerAddressRequest
{
    /// <summary>
    /// Human-readable label for this address (e.g., "Home", "Office")
    /// </summary>
    public required string Label { get; init; }

    /// <summary>
    /// Street address, including street number and name
    /// </summary>
    public required string AddressLine1 { get; init; }

    /// <summary>
    /// Additional address details (optional)
    /// </summary>
    public string? AddressLine2 { get; init; }

    /// <summary>
    /// City name
    /// </summary>
    public required string City { get; init; }

    /// <summary>
    /// State/province name
    /// </summary>
    public string? State { get; init; }

    /// <summary>
    /// Two-letter ISO country code (e.g., SY, US, IN)
    /// </summary>
    public required string Country { get; init; }

    /// <summary>
    /// Whether this is the default shipping address for the customer
    /// </summary>
    public bool IsDefault { get; init; }
}
