/*
 * Declares a System.Text.Json source-generated serializer context that covers the request and
 * response models for orders, brands, categories, integrations, products, branches, SKUs, health
 * and shared error and schedule types, plus string lists and string-keyed object dictionaries. The
 * JSON source generator fills in the partial class at compile time, so these types are serialized
 * from generated metadata instead of runtime reflection. Callers pass this context, or one of its
 * generated type-info properties, to JsonSerializer. A model that is neither listed here nor
 * reachable through a listed type's properties gets no metadata from this context.
 */
using System.Text.Json.Serialization;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Serialization;

// These options apply to every listed type. Property names become lower snake case, so OrderId is
// written and read as "order_id". Null-valued properties are left out when writing. Numbers may be
// read from quoted strings, so "42" in quotes fills an int. "NaN" and "Infinity" are accepted as
// floating-point values. Generating both metadata and serialization code provides the type
// information needed for deserialization and a fast write path.
[JsonSourceGenerationOptions(
    PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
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
// Brands
[JsonSerializable(typeof(BrandRequest))]
[JsonSerializable(typeof(BrandResponse))]
[JsonSerializable(typeof(BrandListResponse))]
// Categories
[JsonSerializable(typeof(CategoryRequest))]
[JsonSerializable(typeof(CategoryResponse))]
[JsonSerializable(typeof(CategoryListResponse))]
// Generics
[JsonSerializable(typeof(GenericRequest))]
[JsonSerializable(typeof(GenericResponse))]
[JsonSerializable(typeof(GenericListResponse))]
// Integrations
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
// Webhook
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
// Common
[JsonSerializable(typeof(ErrorResponse))]
[JsonSerializable(typeof(ValidationErrorDetail))]
[JsonSerializable(typeof(Location))]
[JsonSerializable(typeof(PaginationMeta))]
[JsonSerializable(typeof(DaySchedule))]
[JsonSerializable(typeof(WorkingHours))]
[JsonSerializable(typeof(BranchStatus))]
// Commonly used collection types
[JsonSerializable(typeof(List<string>))]
[JsonSerializable(typeof(Dictionary<string, object>))]
internal partial class CalrezoJsonContext : JsonSerializerContext;
