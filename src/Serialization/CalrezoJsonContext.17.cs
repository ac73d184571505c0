/*
 * Declares a compile-time System.Text.Json serializer context for the program's order, brand,
 * category, integration, queue, product, branch, SKU, health, error and shared models, plus string
 * lists and string-keyed object dictionaries. The generator emits type metadata and serialization
 * code for each type named in a JsonSerializable attribute, so these types can be handled without
 * runtime reflection. Every listed type shares the same naming, null and number rules. A type
 * reached only through an unlisted root still gets metadata if a listed type references it.
 */
namespace ObleNia.Serialization;

using ObleNia.Models;
using ObleNia.Services;
using System.Text.Json;
using System.Text.Json.Serialization;

// Null properties are left out when writing, and property names become lower snake case, so
// OrderId is written and read as "order_id". Numbers may arrive as JSON strings, so "42"
// deserializes into an int. NaN and Infinity are accepted as named literals and written as
// strings. Both generation modes are enabled, so fast-path writing code is emitted alongside the
// metadata that reading needs.
[JsonSourceGenerationOptions(
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower,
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
// Products
[JsonSerializable(typeof(ProductRequest))]
[JsonSerializable(typeof(ProductResponse))]
[JsonSerializable(typeof(ProductListRequest))]
[JsonSerializable(typeof(ProductListResponse))]
[JsonSerializable(typeof(ProductCreateResponse))]
[JsonSerializable(typeof(ProductUpdateResponse))]
// Branches
[JsonSerializable(typeof(BranchRequest))]
[JsonSerializable(typeof(BranchResponse))]
[JsonSerializable(typeof(BranchListRequest))]
[JsonSerializable(typeof(BranchListResponse))]
[JsonSerializable(typeof(BranchCreateResponse))]
[JsonSerializable(typeof(BranchUpdateResponse))]
// SKUs
[JsonSerializable(typeof(SkuRequest))]
[JsonSerializable(typeof(SkuResponse))]
[JsonSerializable(typeof(SkuListRequest))]
[JsonSerializable(typeof(SkuListResponse))]
[JsonSerializable(typeof(SkuStockUpdateRequest))]
[JsonSerializable(typeof(SkuCreateResponse))]
[JsonSerializable(typeof(SkuUpdateResponse))]
// Health
[JsonSerializable(typeof(HealthResponse))]
[JsonSerializable(typeof(SystemHealthResponse))]
[JsonSerializable(typeof(SystemHealthDetails))]
// Error
[JsonSerializable(typeof(ErrorResponse))]
[JsonSerializable(typeof(ValidationErrorDetail))]
// Common
[JsonSerializable(typeof(Location))]
[JsonSerializable(typeof(PaginationMeta))]
[JsonSerializable(typeof(DaySchedule))]
[JsonSerializable(typeof(WorkingHours))]
[JsonSerializable(typeof(BranchStatus))]
// Collections
[JsonSerializable(typeof(List<string>))]
[JsonSerializable(typeof(Dictionary<string, object>))]
internal partial class CalrezoJsonContext : JsonSerializerContext;
