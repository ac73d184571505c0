using System.Text;

namespace ObleNia.Infrastructure;

/// <summary>
/// Settings of the API-key services: the key, the branch they act for and the paths they call.
/// The paths are relative to the HttpClient's base address and default to the ones the rest of the
/// library calls.
/// </summary>
public sealed class CalrezoOptions
{
    /// <summary>Sent as the X-API-Key header.</summary>
    public string ApiKey { get; set; } = "";

    /// <summary>Sent as the X-Branch header on writes and as the branch query on reads when set.</summary>
    public string? Branch { get; set; }

    /// <summary>The organisation whose integrations are read and run.</summary>
    public string OrganizationId { get; set; } = "";

    public string OrdersEndpoint { get; set; } = "/api/v1/orders";

    public string ProductsEndpoint { get; set; } = "/api/v1/products";

    public string BranchesEndpoint { get; set; } = "/api/v1/branches";

    public string SkusEndpoint { get; set; } = "/api/v1/skus";

    public string IntegrationsEndpoint { get; set; } = "/api/v1/integrations";

    public string QueueMetricsEndpoint { get; set; } = "/api/v1/queue/metrics";

    public string HealthEndpoint { get; set; } = "/api/v1/health";

    public string PingEndpoint { get; set; } = "/api/v1/ping";

    public string BatchExecuteEndpoint => $"{IntegrationsEndpoint}/{Uri.EscapeDataString(OrganizationId)}/execute-batch";

    public string GetBrandsEndpoint(int page, int perPage) => $"/api/v1/brands?page={page}&limit={perPage}";

    public string GetCategoriesEndpoint(int page, int perPage) => $"/api/v1/categories?page={page}&limit={perPage}";

    public string GetQueueJobStatusEndpoint(string jobId) => $"/api/v1/jobs/{Uri.EscapeDataString(jobId)}";

    public string GperConfigEndpoint(string slug) =>
        $"{IntegrationsEndpoint}/{Uri.EscapeDataString(OrganizationId)}/{Uri.EscapeDataString(slug)}/config";

    /// <summary>
    /// Appends the query pairs to the URI, escaped, after any query it already has; pairs with a
    /// null value are left out.
    /// </summary>
    public static string AddQueryString(string uri, List<KeyValuePair<string, string?>> query)
    {
        var result = new StringBuilder(uri);
        var separator = uri.Contains('?') ? '&' : '?';
        foreach (var (key, value) in query)
        {
            if (value == null)
            {
                continue;
            }

            result.Append(separator).Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(value));
            separator = '&';
        }

        return result.ToString();
    }
}
