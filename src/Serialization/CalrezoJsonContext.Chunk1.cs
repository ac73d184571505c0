/*
 * Declares a System.Text.Json source-generated serializer context for the API's request and
 * response models, their shared value types, a string list and a string-to-object dictionary. The
 * source generator fills in this empty partial class with type information for each type listed
 * below. Callers hand that information to JsonSerializer instead of using runtime reflection, and
 * a type that is not listed has no generated information here.
 */
namespace ObleNia.Serialization
{
    using ObleNia.Models;
    using ObleNia.Services;
    using System.Collections.Generic;
    using System.Text.Json.Serialization;

    // These options apply to every listed type. Null properties are left out when writing.
    // Property names become lowercase snake case, so OrderId is written and read as order_id.
    // Reading accepts numbers written as JSON strings, so "42" fills an int. NaN, Infinity and
    // -Infinity are allowed as string literals for floating-point values. Both modes are
    // generated: metadata supports deserialization, and fast-path code is used for serialization.
    // In Dictionary<string, object>, object values come back as JsonElement when read.
    [JsonSourceGenerationOptions(DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower, NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals, GenerationMode = JsonSourceGenerationMode.Metadata | JsonSourceGenerationMode.Serialization)]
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
}
