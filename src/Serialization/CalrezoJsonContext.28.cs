/*
 * Supplies System.Text.Json with precomputed metadata for the ObleNia request and response models,
 * so they can be read and written without reflecting over their members at run time. The options
 * attribute sets the rules every listed type shares. OrderProduct is described by three pieces
 * that must agree on member order: a property-descriptor array, a direct writer to a
 * Utf8JsonWriter, and a parameter list that lets its init-only members be filled while reading.
 * OrderRequest metadata is built on first request through Options and then cached, with a
 * runtime-registered converter taking precedence over the object description.
 */
#nullable disable

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Serialization
{
    // These settings apply to every type listed below. Null members are left out on write, so an
    // OrderRequest with a null CustomerEmail has no customer_email key. Names are lower
    // snake_case, so TotalAmount becomes total_amount. Reading accepts quoted numbers, so "12.5"
    // fills a double with 12.5, and named literals such as "NaN" for floating-point members. Both
    // metadata and a direct writer are produced for types that support them.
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
    [global::System.CodeDom.Compiler.GeneratedCode("System.Text.Json.SourceGeneration", "10.0.14.21808")]
    internal partial class CalrezoJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        // Describes OrderProduct's five properties at indexes 0 to 4: Name, Price, ProductId,
        // Quantity, SkuId. Each getter reads the property directly. Each setter throws because the
        // properties are init-only, so reading must fill them through the constructor-parameter
        // list rather than by assignment after creation.
        private static JsonPropertyInfo[] OrderProductPropInit(JsonSerializerOptions options)
        {
            // The size must equal the number of descriptors filled below. The index order must
            // match the Position values in OrderProductCtorParamInit.
            var properties = new JsonPropertyInfo[5];
            // JsonPropertyName is null, so the snake_case policy supplies the JSON name "name". A
            // null Converter means the converter for string is taken from the options.
            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.OrderProduct),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.OrderProduct)obj).Name,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Name",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.OrderProduct).GetProperty("Name", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            // Marking the property required makes reading fail with a JsonException when the JSON
            // object has no "name" key, rather than leaving it unset.
            properties[0].IsRequired = true;
            // These flags declare a non-nullable string. They take effect only when the options
            // are set to respect nullable annotations, and then a JSON null for "name" is
            // rejected.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;
            // Price is not required, so a missing "price" leaves 0. Its NumberHandling is null, so
            // the context-wide setting applies and "price": "19.99" reads as 19.99.
            var info1 = new JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.OrderProduct),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.OrderProduct)obj).Price,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Price",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.OrderProduct).GetProperty("Price", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(double), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<double>(options, info1);
            // The explicit name "product_id" is the same name the snake_case policy would give
            // ProductId.
            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.OrderProduct),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.OrderProduct)obj).ProductId,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ProductId",
                JsonPropertyName = "product_id",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.OrderProduct).GetProperty("ProductId", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // ProductId gets the same required and non-nullable treatment as Name.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);
            properties[2].IsRequired = true;
            properties[2].IsGetNullable = false;
            properties[2].IsSetNullable = false;
            // Quantity is an int. A quoted value such as "3" is accepted through the context
            // setting. Named floating-point literals do not apply to integers.
            var info3 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.OrderProduct),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.OrderProduct)obj).Quantity,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Quantity",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.OrderProduct).GetProperty("Quantity", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Quantity is not marked required, so an absent "quantity" yields 0.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<int>(options, info3);
            // SkuId uses the explicit name "sku_id" and, like Name and ProductId, is required and
            // non-nullable.
            var info4 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.OrderProduct),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.OrderProduct)obj).SkuId,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SkuId",
                JsonPropertyName = "sku_id",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.OrderProduct).GetProperty("SkuId", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo<string>(options, info4);
            properties[4].IsRequired = true;
            properties[4].IsGetNullable = false;
            properties[4].IsSetNullable = false;
            // The caller reads this array in index order when it builds the OrderProduct type
            // metadata.
            return properties;
        }
        // Writes an OrderProduct directly, without going through the property descriptors. Keys
        // appear in descriptor order. Null strings are skipped to match WhenWritingNull, while
        // numbers are always written. Example: Name "Tea", Price 2.5, ProductId null, Quantity 2
        // and SkuId "S1" produce {"name":"Tea","price":2.5,"quantity":2,"sku_id":"S1"}.
        private void OrderProductSerializeHandler(Utf8JsonWriter writer, global::ObleNia.Models.OrderProduct value)
        {
            // A null instance becomes a JSON null instead of an empty object.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // The getter is read once into a local, so the null check and the written value come
            // from the same read.
            string nameValue = value.Name;
            if (nameValue != null)
            {
                writer.WriteString(PropName_name, nameValue);
            }

            // Price and Quantity are value types, so they are written even when they are 0.
            writer.WriteNumber(PropName_price, value.Price);
            string productIdValue = value.ProductId;
            if (productIdValue != null)
            {
                writer.WriteString(PropName_product_id, productIdValue);
            }

            writer.WriteNumber(PropName_quantity, value.Quantity);
            string skuIdValue = value.SkuId;
            if (skuIdValue != null)
            {
                writer.WriteString(PropName_sku_id, skuIdValue);
            }

            writer.WriteEndObject();
        }

        // Lists the five values that reading gathers before an OrderProduct is created. Position
        // must equal the index of the matching property descriptor. IsMemberInitializer marks each
        // entry as an init-only member set in an object initializer rather than a real constructor
        // argument. IsNullable false means a missing value is not treated as null.
        private static JsonParameterInfoValues[] OrderProductCtorParamInit() => new JsonParameterInfoValues[]
        {
            new JsonParameterInfoValues
            {
                Name = "Name",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new JsonParameterInfoValues
            {
                Name = "Price",
                ParameterType = typeof(double),
                Position = 1,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new JsonParameterInfoValues
            {
                Name = "ProductId",
                ParameterType = typeof(string),
                Position = 2,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new JsonParameterInfoValues
            {
                Name = "Quantity",
                ParameterType = typeof(int),
                Position = 3,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new JsonParameterInfoValues
            {
                Name = "SkuId",
                ParameterType = typeof(string),
                Position = 4,
                IsNullable = false,
                IsMemberInitializer = true
            }
        };
        // The first access asks Options for the OrderRequest metadata and stores it in
        // _OrderRequest. Later accesses return the stored instance without a second lookup.
        public JsonTypeInfo<global::ObleNia.Models.OrderRequest> OrderRequest
        {
            get => _OrderRequest ??= (JsonTypeInfo<global::ObleNia.Models.OrderRequest>)Options.GetTypeInfo(typeof(global::ObleNia.Models.OrderRequest));
        }

        // Builds OrderRequest metadata for the given options. It is reached when Options resolves
        // the type through this context.
        private JsonTypeInfo<global::ObleNia.Models.OrderRequest> Create_OrderRequest(JsonSerializerOptions options)
        {
            // When the options carry a converter for OrderRequest added at run time, the metadata
            // comes from that converter and the object description below is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ObleNia.Models.OrderRequest>(options, out JsonTypeInfo<global::ObleNia.Models.OrderRequest> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::ObleNia.Models.OrderRequest>
                {
                    // With no ObjectCreator there is no parameterless path. All 24 members are
                    // gathered into args first and then applied in one object initializer.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::ObleNia.Models.OrderRequest(){
                        // Each args index must match the Position in OrderRequestCtorParamInit.
                        // For example, args[8] is cast to double for TotalAmount and args[21] is
                        // the list built with the OrderProduct metadata. RawPayload is assigned
                        // from args[9] without a cast.
                        Destination = (string)args[0],
                        DestinationReference = (string)args[1],
                        FulfillmentStatus = (string)args[2],
                        Skus = (global::System.Collections.Generic.List<string>)args[3],
                        SourceReference = (string)args[4],
                        SourceTimeStamp = (string)args[5],
                        SourceTransactionId = (string)args[6],
                        OrderStatus = (string)args[7],
                        TotalAmount = (double)args[8],
                        RawPayload = args[9],
                        Source = (string)args[10],
                        CustomerName = (string)args[11],
                        CustomerPhone = (string)args[12],
                        CustomerEmail = (string)args[13],
                        ReceiverName = (string)args[14],
                        ReceiverPhone = (string)args[15],
                        ShippingAddress = (global::System.Collections.Generic.Dictionary<string, object>)args[16],
                        FulfillmentMethod = (string)args[17],
                        PaymentMethod = (string)args[18],
                        PaymentStatus = (string)args[19],
                        Currency = (string)args[20],
                        Products = (global::System.Collections.Generic.List<global::ObleNia.Models.OrderProduct>)args[21],
                        DiscountsAmount = (double)args[22],
                        VatAmount = (double)args[23]
                    },
                    PropertyMetadataInitializer = _ => OrderRequestPropInit(options),
                    ConstructorParameterMetadataInitializer = OrderRequestCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::ObleNia.Models.OrderRequest).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = null
                };

                // The object metadata is built from the creator, the property and parameter
                // initializers, and no direct writer. As a result, OrderRequest is written through
                // its property descriptors.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::ObleNia.Models.OrderRequest>(options, objectInfo);
                // A null NumberHandling leaves no type-level override, so the context-wide number
                // rules apply to OrderRequest's members.
                jsonTypeInfo.NumberHandling = null;
            }

            // OriginatingResolver is set on both paths, so the result is marked as coming from
            // this context even when a runtime converter supplied it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
