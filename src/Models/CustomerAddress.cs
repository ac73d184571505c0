/*
 * Immutable customer address. Its text fields default to empty strings rather than null, except
 * the optional AddressLine2, which defaults to null; IsDefault defaults to false.
 */
namespace ObleNia.Models;

/// <summary>
/// Represents an address stored for a customer.
/// </summary>
public sealed record CustomerAddress
{
    public string Id { get; init; } = "";

    public string Label { get; init; } = "";

    public string AddressLine1 { get; init; } = "";

    public string? AddressLine2 { get; init; }

    public string City { get; init; } = "";

    public string State { get; init; } = "";

    public string Country { get; init; } = "";

    public bool IsDefault { get; init; }
}
