/*
 * Declares a compile-time System.Text.Json serializer context that generates type metadata and
 * serialization code for the request, response and supporting model types of orders, brands,
 * categories, integrations, batches, queues, products, branches, SKUs and health checks. Callers
 * reach it through the generated static Default instance and its per-type properties, such as
 * Default.OrderRequest, in place of reflection-based serialization. Two of the registered types
 * are taken from ObleNia.Services rather than ObleNia.Models.
 */
using System.Text.Json.Serialization;

using ObleNia.Models;

namespace ObleNia.Serialization;

// Every registered type shares these options: a property named OrderId is written and read as
// "order_id", null properties are left out on write, numbers may arrive quoted (for example "42"),
// and NaN and Infinity are allowed for floating-point values. Both metadata and fast-path
// serialization code are generated. In Dictionary<string, object>, each value is written by its
// runtime type, and object values are read back as JsonElement.
[JsonSourceGenerationOptions(
    PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
    GenerationMode = JsonSourceGenerationMode.Metadata | JsonSourceGenerationMode.Serialization
)]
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
[JsonSerializable(typeof(ObleNia.Services.ProductCreateResponse))]
[JsonSerializable(typeof(ObleNia.Services.ProductUpdateResponse))]
[JsonSerializable(typeof(BranchRequest))]
[JsonSerializable(typeof(BranchResponse))]
[JsonSerializable(typeof(BranchListRequest))]
[JsonSerializable(typeof(BranchListResponse))]
[JsonSerializable(typeof(BranchCreateResponse))]
[JsonSerializable(typeof(BranchUpdateResponse))]
[JsonSerializable(typeof(SkuRequest))]
[JsonSerializable(typeof(SkuResponse))]
[JsonSerializable(typeof(ObleNia.Services.SkuListRequest))]
[JsonSerializable(typeof(ObleNia.Services.SkuListResponse))]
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
internal partial class CalrezoJsonContext : JsonSerializerContext { }
