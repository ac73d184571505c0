/*
 * Builds compile-time System.Text.Json metadata and serializers for the order, brand, category,
 * product, branch, SKU, integration, queue and health models, so they can be serialized without
 * runtime reflection. Callers reach each type's generated info through the static Default
 * instance, for example CalrezoJsonContext.Default.OrderRequest. The generator also covers types
 * reachable through the properties of listed types. A type that is neither listed nor reachable
 * gets no metadata from this context.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using ObleNia.Models;

namespace ObleNia.Serialization;

// These options apply to every listed type. With SnakeCaseLower, a property named OrderId is
// written and read as order_id. Null-valued properties are left out when writing. Numbers may
// arrive as JSON strings, so "42" reads into an int. Named literals let NaN and Infinity pass as
// the strings "NaN" and "Infinity". Both generation modes are enabled, so the context produces
// fast-path writers as well as metadata.
[JsonSourceGenerationOptions(
    PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
    GenerationMode = JsonSourceGenerationMode.Metadata | JsonSourceGenerationMode.Serialization)]
[JsonSerializable(typeof(OrderRequest))]
[JsonSerializable(typeof(OrderResponse))]
[JsonSerializable(typeof(OrderListRequest))]
[JsonSerializable(typeof(OrderListResponse))]
[JsonSerializable(typeof(OrderCreateResponse))]
[JsonSerializable(typeof(OrderUpdateResponse))]
[JsonSerializable(typeof(OrderProduct))]
[JsonSerializable(typeof(OrderStatusUpdate))]
[JsonSerializable(typeof(BrandRequest))]
[JsonSerializable(typeof(BrandResponse))]
[JsonSerializable(typeof(BrandListResponse))]
[JsonSerializable(typeof(CategoryRequest))]
[JsonSerializable(typeof(CategoryResponse))]
[JsonSerializable(typeof(CategoryListResponse))]
[JsonSerializable(typeof(GenericRequest))]
[JsonSerializable(typeof(GenericResponse))]
[JsonSerializable(typeof(GenericListResponse))]
[JsonSerializable(typeof(IntegrationListResponse))]
[JsonSerializable(typeof(IntegrationSummary))]
[JsonSerializable(typeof(IntegrationConfigResponse))]
[JsonSerializable(typeof(IntegrationExecuteResponse))]
[JsonSerializable(typeof(IntegrationExecuteRequest))]
[JsonSerializable(typeof(BatchExecuteRequest))]
[JsonSerializable(typeof(BatchExecuteResult))]
[JsonSerializable(typeof(BatchExecuteResponse))]
[JsonSerializable(typeof(QueueJobStatusResponse))]
[JsonSerializable(typeof(QueueMetricsResponse))]
[JsonSerializable(typeof(PingResponse))]
[JsonSerializable(typeof(ProductRequest))]
[JsonSerializable(typeof(ProductResponse))]
[JsonSerializable(typeof(ProductListRequest))]
[JsonSerializable(typeof(ProductListResponse))]
[JsonSerializable(typeof(Services.ProductCreateResponse))]
[JsonSerializable(typeof(Services.ProductUpdateResponse))]
[JsonSerializable(typeof(BranchRequest))]
[JsonSerializable(typeof(BranchResponse))]
[JsonSerializable(typeof(BranchListRequest))]
[JsonSerializable(typeof(BranchListResponse))]
[JsonSerializable(typeof(BranchCreateResponse))]
[JsonSerializable(typeof(BranchUpdateResponse))]
[JsonSerializable(typeof(SkuRequest))]
[JsonSerializable(typeof(SkuResponse))]
[JsonSerializable(typeof(Services.SkuListRequest))]
[JsonSerializable(typeof(Services.SkuListResponse))]
[JsonSerializable(typeof(SkuStockUpdateRequest))]
[JsonSerializable(typeof(SkuCreateResponse))]
[JsonSerializable(typeof(SkuUpdateResponse))]
[JsonSerializable(typeof(HealthResponse))]
[JsonSerializable(typeof(SystemHealthResponse))]
[JsonSerializable(typeof(SystemHealthDetails))]
[JsonSerializable(typeof(ErrorResponse))]
[JsonSerializable(typeof(ValidationErrorDetail))]
[JsonSerializable(typeof(Location))]
[JsonSerializable(typeof(PaginationMeta))]
[JsonSerializable(typeof(DaySchedule))]
[JsonSerializable(typeof(WorkingHours))]
[JsonSerializable(typeof(BranchStatus))]
[JsonSerializable(typeof(List<string>))]
[JsonSerializable(typeof(Dictionary<string, object>))]
internal partial class CalrezoJsonContext : JsonSerializerContext
{
}
