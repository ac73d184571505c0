namespace ObleNia.Models;

/// <summary>
/// Represents a generic (active ingredient) create/update request.
/// </summary>
public sealed class GenericRequest
{
    /// <summary>Unique generic code.</summary>
    public required string GenericCode { get; init; }

    /// <summary>Generic name in English.</summary>
    public string? NameEn { get; init; }

    /// <summary>Generic name in Arabic.</summary>
    public string? NameAr { get; init; }
}

/// <summary>
/// Represents a generic returned by the API.
/// </summary>
public sealed class GenericResponse
{
    public string Id { get; init; } = "";

    public string GenericCode { get; init; } = "";

    public string? NameEn { get; init; }

    public string? NameAr { get; init; }
}

/// <summary>
/// Represents a list of generics.
/// </summary>
public sealed class GenericListResponse
{
    public List<GenericResponse>? Items { get; init; }
}
