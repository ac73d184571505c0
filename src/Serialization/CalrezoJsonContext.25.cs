/*
 * Declares a System.Text.Json source-generated serializer context that builds compile-time
 * metadata for each type listed in its JsonSerializable attributes, so those types can be
 * serialized without runtime reflection. Callers hand this context, or one of its generated
 * type-info properties, to JsonSerializer. A type missing from the list gets no generated metadata
 * from this context. The three using aliases bind HealthResponse, ValidationErrorDetail and
 * Location to the ObleNia.Models types, and C# gives an alias precedence over same-named types
 * brought in by the namespace imports. List<string> and Dictionary<string, object> are registered
 * so model members of those shapes are covered.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using ObleNia.Models;
using ObleNia.Services;
using HealthResponse = ObleNia.Models.HealthResponse;
using ValidationErrorDetail = ObleNia.Models.ValidationErrorDetail;
using Location = ObleNia.Models.Location;

namespace ObleNia.Serialization;

// These options apply to every type in the context. The snake-case-lower policy maps a property
// named OrderId to the JSON key "order_id". Properties whose value is null are left out when
// writing. AllowReadingFromString affects only reading, so a quoted "29.9" becomes 29.9, while
// numbers are still written unquoted. The named-literal flag lets float and double read "NaN",
// "Infinity" and "-Infinity", and it writes those values as such strings instead of throwing.
[JsonSourceGenerationOptions(
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower,
    // CalrezoKit returns numbers as strings (e.g. "29.9" or "199.9") instead of JSON numbers.
    // Allow reading numbers from both quoted and unquoted forms so the generated deserializer
    // does not throw on the first numeric property encountered.
    NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
    // Metadata (reflection-free) + Serialization (fast path for *Async writers)
    GenerationMode = JsonSourceGenerationMode.Metadata | JsonSourceGenerationMode.Serialization)]
// Models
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
[JsonSerializable(typeof(ProductCreateResponse))]
[JsonSerializable(typeof(ProductUpdateResponse))]
[JsonSerializable(typeof(BranchRequest))]
[JsonSerializable(typeof(BranchResponse))]
[JsonSerializable(typeof(BranchListRequest))]
[JsonSerializable(typeof(BranchListResponse))]
[JsonSerializable(typeof(BranchCreateResponse))]
[JsonSerializable(typeof(BranchUpdateResponse))]
[JsonSerializable(typeof(SkuRequest))]
[JsonSerializable(typeof(SkuResponse))]
[JsonSerializable(typeof(SkuListRequest))]
[JsonSerializable(typeof(SkuListResponse))]
[JsonSerializable(typeof(SkuStockUpdateRequest))]
[JsonSerializable(typeof(SkuCreateResponse))]
[JsonSerializable(typeof(SkuUpdateResponse))]
// Health / Error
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
// Common framework types nested inside models
[JsonSerializable(typeof(List<string>))]
[JsonSerializable(typeof(Dictionary<string, object>))]
internal partial class CalrezoJsonContext : JsonSerializerContext
{
}
