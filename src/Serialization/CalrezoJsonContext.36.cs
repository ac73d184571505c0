/*
 * Builds System.Text.Json source-generation metadata for ProductListResponse and ProductRequest
 * inside the CalrezoJsonContext serializer context. Each Create_ method first lets a converter
 * registered in the options take over; otherwise it assembles object metadata from a creator
 * lambda, lazily built property metadata, matching constructor-parameter descriptions and a
 * fast-path writer. On deserialization the property values are gathered into an argument array
 * indexed by parameter Position and passed to the creator, because the property setters defined
 * here all throw. The ProductRequest accessor caches whatever metadata the options resolve for
 * that type.
 */
#pragma warning disable 1591

namespace ObleNia.Serialization
{
    using global::ObleNia.Models;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    internal partial class CalrezoJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private JsonTypeInfo<global::ObleNia.Models.ProductListResponse> Create_ProductListResponse(JsonSerializerOptions options)
        {
            // When the options hold a custom converter for ProductListResponse, this returns
            // metadata built around that converter, and none of the generated creator, property or
            // writer code below is used.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ObleNia.Models.ProductListResponse>(options, out JsonTypeInfo<global::ObleNia.Models.ProductListResponse> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::ObleNia.Models.ProductListResponse> objectInfo = new JsonObjectInfoValues<global::ObleNia.Models.ProductListResponse>
                {
                    // With no parameterless creator, the deserializer must buffer every value into
                    // the args array and build the instance in one step through the creator on the
                    // next line.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::ObleNia.Models.ProductListResponse { Data = ((global::System.Collections.Generic.List<global::ObleNia.Models.ProductResponse>)args[0])!, Page = ((int)args[1])!, Limit = ((int)args[2])!, Count = ((int)args[3])!, TotalCount = ((int)args[4])!, HasNext = ((bool)args[5])!, Meta = ((global::System.Collections.Generic.Dictionary<string, object>?)args[6])! },
                    PropertyMetadataInitializer = _ => ProductListResponsePropInit(options),
                    ConstructorParameterMetadataInitializer = ProductListResponseCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::ObleNia.Models.ProductListResponse).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = ProductListResponseSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::ObleNia.Models.ProductListResponse>(options, objectInfo);
                // A null type-level setting leaves number handling to the options and to any
                // per-property setting.
                jsonTypeInfo.NumberHandling = null;
            }

            // This runs on both branches, so metadata that wraps a runtime converter is also
            // marked as produced by this context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static JsonPropertyInfo[] ProductListResponsePropInit(JsonSerializerOptions options)
        {
            // Array order sets the metadata property order: Data, Page, Limit, Count, TotalCount,
            // HasNext, Meta.
            var properties = new JsonPropertyInfo[7];

            var info0 = new JsonPropertyInfoValues<global::System.Collections.Generic.List<global::ObleNia.Models.ProductResponse>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.ProductListResponse),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.ProductListResponse)obj).Data,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Data",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.ProductListResponse).GetProperty("Data", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::System.Collections.Generic.List<global::ObleNia.Models.ProductResponse>), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
            // A JSON object without this property fails to deserialize, because Data is marked
            // required.
            properties[0].IsRequired = true;
            // Data is declared non-nullable for reading and writing. When the options enforce
            // nullable annotations, a null value is rejected.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            var info1 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.ProductListResponse),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.ProductListResponse)obj).Page,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Page",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.ProductListResponse).GetProperty("Page", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(int), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Page, Limit, Count and TotalCount share the same shape. They are plain ints with no
            // required flag and no converter or number-handling override.
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.ProductListResponse),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.ProductListResponse)obj).Limit,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Limit",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.ProductListResponse).GetProperty("Limit", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(int), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            var info3 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.ProductListResponse),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.ProductListResponse)obj).Count,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Count",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.ProductListResponse).GetProperty("Count", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(int), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            var info4 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.ProductListResponse),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.ProductListResponse)obj).TotalCount,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TotalCount",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.ProductListResponse).GetProperty("TotalCount", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(int), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

            var info5 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.ProductListResponse),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.ProductListResponse)obj).HasNext,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "HasNext",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.ProductListResponse).GetProperty("HasNext", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(bool), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);

            // Meta is the only property typed as a nullable reference, and its nullability flags
            // are left at their defaults.
            var info6 = new JsonPropertyInfoValues<global::System.Collections.Generic.Dictionary<string, object>?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.ProductListResponse),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.ProductListResponse)obj).Meta,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Meta",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.ProductListResponse).GetProperty("Meta", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::System.Collections.Generic.Dictionary<string, object>), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);

            return properties;
        }

        private void ProductListResponseSerializeHandler(Utf8JsonWriter writer, global::ObleNia.Models.ProductListResponse? value)
        {
            // A null response is written as a JSON null literal instead of an object.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            var valueData = value.Data;
            // A null Data is left out of the output entirely rather than written as null, even
            // though the metadata marks Data as required.
            if (valueData != null)
            {
                writer.WritePropertyName(PropName_data);
                // The list is written by a separate handler, which keeps product items on the
                // generated fast path.
                ListProductResponseSerializeHandler(writer, valueData);
            }

            // Numeric and boolean members are written every time, including zero and false values,
            // because value types cannot be null.
            writer.WriteNumber(PropName_page, value.Page);
            writer.WriteNumber(PropName_limit, value.Limit);
            writer.WriteNumber(PropName_count, value.Count);
            writer.WriteNumber(PropName_total_count, value.TotalCount);
            writer.WriteBoolean(PropName_has_next, value.HasNext);

            var valueMeta = value.Meta;
            // Like Data, a null Meta produces no property at all.
            if (valueMeta != null)
            {
                writer.WritePropertyName(PropName_meta);
                // The dictionary's values are typed object, so they go through the serializer with
                // the context's DictionaryStringObject metadata instead of being written inline.
                global::System.Text.Json.JsonSerializer.Serialize(writer, valueMeta, DictionaryStringObject);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// These descriptions drive the argument array used by the creator. Position must equal the
        /// args index read in the creator lambda, and IsMemberInitializer marks each entry as a
        /// property set in an object initializer, not a real constructor parameter.
        /// </summary>
        private static JsonParameterInfoValues[] ProductListResponseCtorParamInit() => new JsonParameterInfoValues[]
        {
            new JsonParameterInfoValues
            {
                // Only Meta is marked IsNullable, which matches its nullable type in the creator
                // cast. The other reference-typed entry, Data, is treated as non-null.
                Name = "Data",
                ParameterType = typeof(global::System.Collections.Generic.List<global::ObleNia.Models.ProductResponse>),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new JsonParameterInfoValues
            {
                Name = "Page",
                ParameterType = typeof(int),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = default,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new JsonParameterInfoValues
            {
                Name = "Limit",
                ParameterType = typeof(int),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = default,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new JsonParameterInfoValues
            {
                Name = "Count",
                ParameterType = typeof(int),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = default,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new JsonParameterInfoValues
            {
                Name = "TotalCount",
                ParameterType = typeof(int),
                Position = 4,
                HasDefaultValue = false,
                DefaultValue = default,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new JsonParameterInfoValues
            {
                Name = "HasNext",
                ParameterType = typeof(bool),
                Position = 5,
                HasDefaultValue = false,
                DefaultValue = default,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new JsonParameterInfoValues
            {
                Name = "Meta",
                ParameterType = typeof(global::System.Collections.Generic.Dictionary<string, object>),
                Position = 6,
                HasDefaultValue = false,
                DefaultValue = default,
                IsNullable = true,
                IsMemberInitializer = true
            }
        };
        /// <summary>
        /// Gives callers typed access to the ProductRequest metadata under the options this context
        /// is bound to.
        /// </summary>
        public JsonTypeInfo<global::ObleNia.Models.ProductRequest> ProductRequest
        {
            // The first access resolves the metadata through Options and stores it in
            // _ProductRequest, and later accesses return that stored instance. The cast assumes
            // the options return the generic JsonTypeInfo for this exact type.
            get => _ProductRequest ??= (JsonTypeInfo<global::ObleNia.Models.ProductRequest>)Options.GetTypeInfo(typeof(global::ObleNia.Models.ProductRequest))!;
        }

        private JsonTypeInfo<global::ObleNia.Models.ProductRequest> Create_ProductRequest(JsonSerializerOptions options)
        {
            // Same sequence as Create_ProductListResponse: a converter in the options takes
            // precedence over the generated metadata.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ObleNia.Models.ProductRequest>(options, out JsonTypeInfo<global::ObleNia.Models.ProductRequest> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::ObleNia.Models.ProductRequest> objectInfo = new JsonObjectInfoValues<global::ObleNia.Models.ProductRequest>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::ObleNia.Models.ProductRequest { IvId = ((string?)args[0])!, NameEn = ((string?)args[1])!, NameAr = ((string?)args[2])!, DescEn = ((string?)args[3])!, DescAr = ((string?)args[4])!, BrandId = ((string?)args[5])!, CategoryId = ((string?)args[6])!, Barcode = ((string?)args[7])!, Gtin = ((string?)args[8])!, Asin = ((string?)args[9])!, AveragePrice = ((double?)args[10])!, AveragePriceAfterVat = ((double?)args[11])!, VatValue = ((double?)args[12])!, IsEnabled = ((bool?)args[13])!, IsPom = ((bool?)args[14])!, IsMedicine = ((double)args[15])!, IsRefrigerated = ((bool?)args[16])!, IsBreakable = ((bool?)args[17])!, IsRestricted = ((bool?)args[18])!, IsFastMoving = ((bool?)args[19])!, IsQuickCommerce = ((bool?)args[20])!, IsShippable = ((bool?)args[21])!, IsWasfaty = ((bool?)args[22])!, HeroImageUrl = ((string?)args[23])!, SecondaryImagesUrls = ((global::System.Collections.Generic.List<string>?)args[24])!, RelatedSkus = ((global::System.Collections.Generic.List<string>?)args[25])!, Generics = ((global::System.Collections.Generic.List<string>?)args[26])!, Generic = ((string?)args[27])!, SfdaCode = ((string?)args[28])!, HsaCode = ((string?)args[29])!, Nsku = ((string?)args[30])!, Buffer = ((double?)args[31])!, SitemapPriority = ((double?)args[32])! },
                    PropertyMetadataInitializer = _ => ProductRequestPropInit(options),
                    ConstructorParameterMetadataInitializer = ProductRequestCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::ObleNia.Models.ProductRequest).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = ProductRequestSerializeHandler
                };

                // The generic type argument is inferred from objectInfo here, giving the same call
                // as the explicit form used for ProductListResponse.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // The metadata is tied to this context before it is returned, whichever branch
            // produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore 1591
