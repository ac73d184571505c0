/*
 * Registers request, response and shared model types with the System.Text.Json source generator,
 * which produces their serialization code and metadata at compile time instead of through runtime
 * reflection. The generator fills in the partial class with a Default instance and one type-info
 * property per listed type. Callers pass those to JsonSerializer so every endpoint model reads and
 * writes JSON under the same options. A type that is neither listed nor reachable through a listed
 * type's properties has no metadata here, so serializing it through this context fails. Any new
 * model must therefore be added as another attribute.
 */
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using ObleNia.Models;

namespace ObleNia.Serialization;

// These options apply to every registered type. Null properties are left out when writing, and
// names become lower snake case, so PageSize is written as page_size. On reading, numbers may
// arrive as JSON strings, so "42" fills an int, and "NaN" or "Infinity" are accepted for
// floating-point values. Both generation modes are requested, so the generator emits fast-path
// writers as well as the metadata that other serializer paths need.
[JsonSourceGenerationOptions(
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower,
    NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
    GenerationMode = JsonSourceGenerationMode.Metadata | JsonSourceGenerationMode.Serialization)]
// Orders
[JsonSerializable(typeof(OrderRequest))]
[JsonSerializable(typeof(OrderResponse))]
[JsonSerializable(typeof(OrderListRequest))]
[JsonSerializable(typeof(OrderListResponse))]
[JsonSerializable(typeof(OrderCreateResponse))]
[JsonSerializable(typeof(OrderUpdateResponse))]
[JsonSerializable(typeof(OrderProduct))]
[JsonSerializable(typeof(OrderStatusUpdate))]
// Catalog - Brands
[JsonSerializable(typeof(BrandRequest))]
[JsonSerializable(typeof(BrandResponse))]
[JsonSerializable(typeof(BrandListResponse))]
// Catalog - Categories
[JsonSerializable(typeof(CategoryRequest))]
[JsonSerializable(typeof(CategoryResponse))]
[JsonSerializable(typeof(CategoryListResponse))]
// Generic CRUD
[JsonSerializable(typeof(GenericRequest))]
[JsonSerializable(typeof(GenericResponse))]
[JsonSerializable(typeof(GenericListResponse))]
// Orchestra - Integrations
[JsonSerializable(typeof(IntegrationListResponse))]
[JsonSerializable(typeof(IntegrationSummary))]
[JsonSerializable(typeof(IntegrationConfigResponse))]
[JsonSerializable(typeof(IntegrationExecuteResponse))]
[JsonSerializable(typeof(IntegrationExecuteRequest))]
[JsonSerializable(typeof(BatchExecuteRequest))]
[JsonSerializable(typeof(BatchExecuteResult))]
[JsonSerializable(typeof(BatchExecuteResponse))]
// Orchestra - Queue
[JsonSerializable(typeof(QueueJobStatusResponse))]
[JsonSerializable(typeof(QueueMetricsResponse))]
// Orchestra - Ping
[JsonSerializable(typeof(PingResponse))]
// Products
[JsonSerializable(typeof(ProductRequest))]
[JsonSerializable(typeof(ProductResponse))]
[JsonSerializable(typeof(ProductListRequest))]
[JsonSerializable(typeof(ProductListResponse))]
[JsonSerializable(typeof(ObleNia.Services.ProductCreateResponse))]
[JsonSerializable(typeof(ObleNia.Services.ProductUpdateResponse))]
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
[JsonSerializable(typeof(ObleNia.Services.SkuListRequest))]
[JsonSerializable(typeof(ObleNia.Services.SkuListResponse))]
[JsonSerializable(typeof(SkuStockUpdateRequest))]
[JsonSerializable(typeof(SkuCreateResponse))]
[JsonSerializable(typeof(SkuUpdateResponse))]
// Health
[JsonSerializable(typeof(HealthResponse))]
[JsonSerializable(typeof(SystemHealthResponse))]
[JsonSerializable(typeof(SystemHealthDetails))]
// Common
[JsonSerializable(typeof(ErrorResponse))]
[JsonSerializable(typeof(ValidationErrorDetail))]
[JsonSerializable(typeof(Location))]
[JsonSerializable(typeof(PaginationMeta))]
[JsonSerializable(typeof(DaySchedule))]
[JsonSerializable(typeof(WorkingHours))]
[JsonSerializable(typeof(BranchStatus))]
// Collection types
[JsonSerializable(typeof(List<string>))]
[JsonSerializable(typeof(Dictionary<string, object>))]
internal partial class CalrezoJsonContext : JsonSerializerContext;
