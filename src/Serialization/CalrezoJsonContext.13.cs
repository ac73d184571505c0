/*
 * Supplies System.Text.Json with serialization metadata that is generated at compile time for the
 * API's request and response models, so those types can be converted to and from JSON without
 * reflection. The class body is left empty because the source generator completes the partial
 * class. The same naming, null and number rules apply to every listed type. Callers pass this
 * context, or one of its generated type-info properties, to JsonSerializer. For a type missing
 * from the attribute list, the context has no metadata to give.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ObleNia.Serialization
{
    // Because null properties are dropped on write, a model whose optional field is null simply
    // omits that key. The snake_case policy maps a property such as OrderId to "order_id" in both
    // directions. Numbers may arrive quoted when reading, so "42" fills an int property. The
    // named-literal flag lets float properties read and write the strings "NaN", "Infinity" and
    // "-Infinity". With both generation modes on, writing can use the generated fast path, while
    // reading relies on the metadata.
    [JsonSourceGenerationOptions(
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower,
        NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
        GenerationMode = JsonSourceGenerationMode.Metadata | JsonSourceGenerationMode.Serialization
    )]
    [JsonSerializable(typeof(Models.OrderRequest))]
    [JsonSerializable(typeof(Models.OrderResponse))]
    [JsonSerializable(typeof(Models.OrderListRequest))]
    [JsonSerializable(typeof(Models.OrderListResponse))]
    [JsonSerializable(typeof(Models.OrderCreateResponse))]
    [JsonSerializable(typeof(Models.OrderUpdateResponse))]
    [JsonSerializable(typeof(Models.OrderProduct))]
    [JsonSerializable(typeof(Models.OrderStatusUpdate))]
    [JsonSerializable(typeof(Models.BrandRequest))]
    [JsonSerializable(typeof(Models.BrandResponse))]
    [JsonSerializable(typeof(Models.BrandListResponse))]
    [JsonSerializable(typeof(Models.CategoryRequest))]
    [JsonSerializable(typeof(Models.CategoryResponse))]
    [JsonSerializable(typeof(Models.CategoryListResponse))]
    [JsonSerializable(typeof(Models.GenericRequest))]
    [JsonSerializable(typeof(Models.GenericResponse))]
    [JsonSerializable(typeof(Models.GenericListResponse))]
    [JsonSerializable(typeof(Models.IntegrationListResponse))]
    [JsonSerializable(typeof(Models.IntegrationSummary))]
    [JsonSerializable(typeof(Models.IntegrationConfigResponse))]
    [JsonSerializable(typeof(Models.IntegrationExecuteResponse))]
    [JsonSerializable(typeof(Models.IntegrationExecuteRequest))]
    [JsonSerializable(typeof(Models.BatchExecuteRequest))]
    [JsonSerializable(typeof(Models.BatchExecuteResult))]
    [JsonSerializable(typeof(Models.BatchExecuteResponse))]
    [JsonSerializable(typeof(Models.QueueJobStatusResponse))]
    [JsonSerializable(typeof(Models.QueueMetricsResponse))]
    [JsonSerializable(typeof(Models.PingResponse))]
    [JsonSerializable(typeof(Models.ProductRequest))]
    [JsonSerializable(typeof(Models.ProductResponse))]
    [JsonSerializable(typeof(Models.ProductListRequest))]
    [JsonSerializable(typeof(Models.ProductListResponse))]
    [JsonSerializable(typeof(Services.ProductCreateResponse))]
    [JsonSerializable(typeof(Services.ProductUpdateResponse))]
    [JsonSerializable(typeof(Models.BranchRequest))]
    [JsonSerializable(typeof(Models.BranchResponse))]
    [JsonSerializable(typeof(Models.BranchListRequest))]
    [JsonSerializable(typeof(Models.BranchListResponse))]
    [JsonSerializable(typeof(Models.BranchCreateResponse))]
    [JsonSerializable(typeof(Models.BranchUpdateResponse))]
    [JsonSerializable(typeof(Models.SkuRequest))]
    [JsonSerializable(typeof(Models.SkuResponse))]
    [JsonSerializable(typeof(Services.SkuListRequest))]
    [JsonSerializable(typeof(Services.SkuListResponse))]
    [JsonSerializable(typeof(Models.SkuStockUpdateRequest))]
    [JsonSerializable(typeof(Models.SkuCreateResponse))]
    [JsonSerializable(typeof(Models.SkuUpdateResponse))]
    [JsonSerializable(typeof(Models.HealthResponse))]
    [JsonSerializable(typeof(Models.SystemHealthResponse))]
    [JsonSerializable(typeof(Models.SystemHealthDetails))]
    [JsonSerializable(typeof(Models.ErrorResponse))]
    [JsonSerializable(typeof(Models.ValidationErrorDetail))]
    [JsonSerializable(typeof(Models.Location))]
    [JsonSerializable(typeof(Models.PaginationMeta))]
    [JsonSerializable(typeof(Models.DaySchedule))]
    [JsonSerializable(typeof(Models.WorkingHours))]
    [JsonSerializable(typeof(Models.BranchStatus))]
    [JsonSerializable(typeof(List<string>))]
    [JsonSerializable(typeof(Dictionary<string, object>))]
    internal partial class CalrezoJsonContext : JsonSerializerContext;
}
