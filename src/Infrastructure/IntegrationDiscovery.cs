using ObleNia.Models;

namespace ObleNia.Infrastructure;

/// <summary>The fields a caller wants filled from the organisation's integrations.</summary>
public interface IIntegrationCatalog
{
    IReadOnlyList<IntegrationCatalogField> Fields { get; }
}

/// <summary>One catalog field, filled by the integration with the given slug once it is discovered.</summary>
public sealed record IntegrationCatalogField(string Slug)
{
    /// <summary>The discovered integration of this field's slug, or null when there is none.</summary>
    public DiscoveredIntegration? Integration { get; init; }

    public IntegrationCatalogField WithCatalogHints(List<DiscoveredIntegration> discovered) =>
        this with { Integration = discovered.FirstOrDefault(d => string.Equals(d.Slug, Slug, StringComparison.OrdinalIgnoreCase)) };
}

/// <summary>An enabled integration and its config rows (none when its config could not be read).</summary>
public sealed record DiscoveredIntegration(string Slug, IReadOnlyList<GenericResponse> Config)
{
    public static DiscoveredIntegration FromApi(IntegrationSummary summary, IReadOnlyList<GenericResponse>? configRows) =>
        new(summary.Slug, configRows ?? []);
}

/// <summary>An integration whose config could not be read, and why.</summary>
public sealed record SkippedIntegration(string Slug, string Reason);

/// <summary>The catalog fields with their hints, and the integrations skipped on the way.</summary>
public sealed record IntegrationDiscoveryResult(List<IntegrationCatalogField> Fields, List<SkippedIntegration> Skipped);
