using System.Collections.Generic;
using System.Text.Json.Serialization;
using ObleNia.Models;

namespace ObleNia.Services
{
    /// <summary>
    /// Paginated list-SKUs result: the items plus the inventory <see cref="Stats"/> block.
    /// </summary>
    public sealed class SkuListResponse
    {
        /// <summary>The SKUs on this page.</summary>
        [JsonPropertyName("items")]
        public List<SkuResponse> Items { get; init; } = new();

        /// <summary>Current page (1-based).</summary>
        [JsonPropertyName("page")] public int Page { get; init; }

        /// <summary>Requested page size.</summary>
        [JsonPropertyName("perPage")] public int PerPage { get; init; }

        /// <summary>Total matching SKUs.</summary>
        [JsonPropertyName("totalItems")] public int TotalItems { get; init; }

        /// <summary>Total pages available.</summary>
        [JsonPropertyName("totalPages")] public int TotalPages { get; init; }

        /// <summary>Inventory aggregates (scoped to authenticated org).</summary>
        [JsonPropertyName("stats")] public SkuStats? Stats { get; init; }

        /// <summary>Whether the request succeeded.</summary>
        [JsonPropertyName("success")] public bool Success { get; init; }

        /// <summary>Response message.</summary>
        [JsonPropertyName("message")] public string? Message { get; init; }

        /// <summary>Meta block (organizationId, connectionId, sourceApp).</summary>
        [JsonPropertyName("meta")] public Dictionary<string, object>? Meta { get; init; }

        // Convenience aliases

        /// <summary>Alias of <see cref="Items"/>.</summary>
        [JsonIgnore] public List<SkuResponse> Data => Items;

        /// <summary>Alias of <see cref="PerPage"/>.</summary>
        [JsonIgnore] public int Limit => PerPage;

        /// <summary>Count of items on this page.</summary>
        [JsonIgnore] public int Count => Items.Count;

        /// <summary>Alias of <see cref="TotalItems"/>.</summary>
        [JsonIgnore] public int TotalCount => TotalItems;

        /// <summary>Whether another page is available.</summary>
        [JsonIgnore] public bool HasNext => Page > 0 && TotalPages > 0 && Page < TotalPages;
    }

    /// <summary>
    /// Inventory aggregates returned by <c>GET /api/v1/skus</c>.
    /// </summary>
    public sealed class SkuStats
    {
        /// <summary>Total SKU count.</summary>
        [JsonPropertyName("total")] public long Total { get; init; }

        /// <summary>Available / in-stock count.</summary>
        [JsonPropertyName("available")] public long Available { get; init; }

        /// <summary>Low-stock count.</summary>
        [JsonPropertyName("low_stock")] public long LowStock { get; init; }

        /// <summary>Out-of-stock count.</summary>
        [JsonPropertyName("out_of_stock")] public long OutOfStock { get; init; }

        /// <summary>Aggregate inventory value.</summary>
        [JsonPropertyName("total_value")] public double TotalValue { get; init; }
    }
}
