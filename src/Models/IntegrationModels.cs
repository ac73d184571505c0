namespace ObleNia.Models;

/// <summary>
/// Represents a page of the organisation's integrations.
/// </summary>
public sealed class IntegrationListResponse
{
    public List<IntegrationSummary>? Integrations { get; init; }

    public IntegrationPagination? Pagination { get; init; }
}

/// <summary>
/// Paging of an integration list.
/// </summary>
public sealed class IntegrationPagination
{
    public int Total { get; init; }

    public int Page { get; init; }

    public int Limit { get; init; }
}

/// <summary>
/// One integration of an integration list.
/// </summary>
public sealed class IntegrationSummary
{
    public string Slug { get; init; } = "";
}

/// <summary>
/// Represents the stored configuration of one integration.
/// </summary>
public sealed class IntegrationConfigResponse
{
    public string Slug { get; init; } = "";

    public Dictionary<string, object>? Config { get; init; }
}

/// <summary>
/// Represents a request to run one integration.
/// </summary>
public sealed class IntegrationExecuteRequest
{
    /// <summary>
    /// Whether to perform a full sync rather than a delta sync.
    /// </summary>
    public bool FullSync { get; init; }
}

/// <summary>
/// Represents the result of running one integration.
/// </summary>
public sealed class IntegrationExecuteResponse
{
    public string Slug { get; init; } = "";

    public bool Success { get; init; }

    public string? Error { get; init; }

    public long DurationMs { get; init; }

    public string StartedAt { get; init; } = "";
}
