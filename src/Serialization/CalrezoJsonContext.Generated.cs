/*
 * Describes the JSON shape of a SKU list response, its nested stock statistics, string-keyed
 * dictionaries and batch result lists to System.Text.Json, in two forms for each type. Type-info
 * properties fetch metadata lazily from the context's Options and cache it. The Create_ methods
 * build that metadata from property and constructor-parameter descriptions, but first defer to any
 * converter registered on the options. Serialize handlers write JSON directly through a
 * Utf8JsonWriter and nest by calling each other: the list response calls the stats and item-list
 * handlers, and a list calls the handler for each element. Reading an object goes through a
 * creator lambda, which receives an argument array indexed by the Position values in the matching
 * CtorParamInit method.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace ObleNia.Serialization
{
    internal partial class CalrezoJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Describes the nine members of the list response for deserialization. Position is the
        /// index into the argument array that the object creator reads, so each entry's position
        /// must match that creator's indexes. IsMemberInitializer marks each member as set through
        /// an object initializer rather than a real constructor parameter. Only Stats, Message and
        /// Meta are declared nullable; the four counters and Success are value types.
        /// </summary>
        private static JsonParameterInfoValues[] SkuListResponseCtorParamInit()
        {
            return new JsonParameterInfoValues[]
            {
                new JsonParameterInfoValues
                {
                    Name = "Items",
                    ParameterType = typeof(global::System.Collections.Generic.List<global::ObleNia.Models.SkuResponse>),
                    Position = 0,
                    IsNullable = false,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "Page",
                    ParameterType = typeof(int),
                    Position = 1,
                    IsNullable = false,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "PerPage",
                    ParameterType = typeof(int),
                    Position = 2,
                    IsNullable = false,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "TotalItems",
                    ParameterType = typeof(int),
                    Position = 3,
                    IsNullable = false,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "TotalPages",
                    ParameterType = typeof(int),
                    Position = 4,
                    IsNullable = false,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "Stats",
                    ParameterType = typeof(global::ObleNia.Services.SkuStats),
                    Position = 5,
                    IsNullable = true,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "Success",
                    ParameterType = typeof(bool),
                    Position = 6,
                    IsNullable = false,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "Message",
                    ParameterType = typeof(string),
                    Position = 7,
                    IsNullable = true,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "Meta",
                    ParameterType = typeof(global::System.Collections.Generic.Dictionary<string, object>),
                    Position = 8,
                    IsNullable = true,
                    IsMemberInitializer = true
                }
            };
        }
        /// <summary>
        /// Writes a list response as one JSON object, in a fixed order: items, the four counters,
        /// stats, success, message, meta. Reference-typed members that are null are left out
        /// entirely rather than written as null. The counters and success always appear, so a
        /// response with every reference member null and default numbers still writes four zeros
        /// and false.
        /// </summary>
        private void SkuListResponseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::ObleNia.Services.SkuListResponse value)
        {
            // A null response writes a bare JSON null in place of an object, so a caller that
            // nests it under a property still gets a valid value.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // Each nullable member is read once into a local, so the null check and the write see
            // the same reference. The item list is written by the list handler, which emits the
            // array elements.
            global::System.Collections.Generic.List<global::ObleNia.Models.SkuResponse> value_Items = value.Items;
            if (value_Items != null)
            {
                writer.WritePropertyName(PropName_items);
                ListSkuResponseSerializeHandler(writer, value_Items);
            }

            // These four counters are written unconditionally; a page count of zero is written as
            // 0, not omitted.
            writer.WriteNumber(PropName_page, (int)value.Page);
            writer.WriteNumber(PropName_perPage, (int)value.PerPage);
            writer.WriteNumber(PropName_totalItems, (int)value.TotalItems);
            writer.WriteNumber(PropName_totalPages, (int)value.TotalPages);
            // Stats is written through SkuStatsSerializeHandler, whose null branch is never
            // reached from here because of this check.
            global::ObleNia.Services.SkuStats value_Stats = value.Stats;
            if (value_Stats != null)
            {
                writer.WritePropertyName(PropName_stats);
                SkuStatsSerializeHandler(writer, value_Stats);
            }

            // Success is always written, as true or false.
            writer.WriteBoolean(PropName_success, (bool)value.Success);
            // Only null is skipped, so an empty message is still written as "".
            string value_Message = value.Message;
            if (value_Message != null)
            {
                writer.WriteString(PropName_message, value_Message);
            }

            global::System.Collections.Generic.Dictionary<string, object>? value_Meta = value.Meta;
            if (value_Meta != null)
            {
                writer.WritePropertyName(PropName_meta);
                // Meta holds object values whose concrete types are known only at run time. It
                // therefore goes through JsonSerializer with the DictionaryStringObject metadata
                // instead of a direct writer loop; that metadata has no serialize handler of its
                // own.
                JsonSerializer.Serialize(writer, value_Meta, DictionaryStringObject);
            }

            writer.WriteEndObject();
        }
        /// <summary>
        /// Cached metadata for SkuStats. The first get asks Options.GetTypeInfo and stores the
        /// result in the property's backing field, and later gets return that instance. If several
        /// threads make the first get at once, each may resolve the metadata, and the last
        /// assignment is the one kept.
        /// </summary>
        public JsonTypeInfo<global::ObleNia.Services.SkuStats> SkuStats
        {
            get => field ??= (JsonTypeInfo<global::ObleNia.Services.SkuStats>)Options.GetTypeInfo(typeof(global::ObleNia.Services.SkuStats));
        }

        /// <summary>
        /// Builds SkuStats metadata for the given options. If the options carry a converter for
        /// SkuStats, that converter's type info is used as-is and none of the object metadata below
        /// is built. Either way, the result is stamped with this context as its originating
        /// resolver.
        /// </summary>
        private JsonTypeInfo<global::ObleNia.Services.SkuStats> Create_SkuStats(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ObleNia.Services.SkuStats>(options, out JsonTypeInfo<global::ObleNia.Services.SkuStats>? jsonTypeInfo))
            {
                JsonObjectInfoValues<global::ObleNia.Services.SkuStats> objectInfo = new JsonObjectInfoValues<global::ObleNia.Services.SkuStats>
                {
                    // With no parameterless creator, reading goes through this lambda. args holds
                    // values at the Positions in SkuStatsCtorParamInit: JSON total 12 and
                    // available 9 give args[0]=12L and args[1]=9L, producing an object with Total
                    // 12 and Available 9. The casts unbox, so each slot must hold exactly a long,
                    // or a double for slot 4.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::ObleNia.Services.SkuStats() { Total = (long)args[0], Available = (long)args[1], LowStock = (long)args[2], OutOfStock = (long)args[3], TotalValue = (double)args[4] },
                    PropertyMetadataInitializer = _ => SkuStatsPropInit(options),
                    ConstructorParameterMetadataInitializer = SkuStatsCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::ObleNia.Services.SkuStats).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                    SerializeHandler = SkuStatsSerializeHandler
                };

                // CreateObjectInfo combines the creator, the lazily built property and parameter
                // metadata, and the fast serialize handler into one type info bound to these
                // options.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::ObleNia.Services.SkuStats>(options, objectInfo);
                // Null number handling leaves the options' own NumberHandling in effect for this
                // type.
                jsonTypeInfo.NumberHandling = null;
            }
            // This is set on both branches, so the returned metadata reports this context as its
            // source even when it comes from a custom converter.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Returns metadata for the five SkuStats properties, mapping each .NET name to its JSON
        /// key: Total to total, Available to available, LowStock to low_stock, OutOfStock to
        /// out_of_stock, TotalValue to total_value. Getters supply values for serialization. Every
        /// setter throws InvalidOperationException, so values reach the object only through the
        /// parameterized creator.
        /// </summary>
        private static JsonPropertyInfo[] SkuStatsPropInit(JsonSerializerOptions options)
        {
            // The array length must equal the number of info blocks filled below, because an
            // unfilled slot would stay null.
            var properties = new JsonPropertyInfo[5];

            var info0 = new JsonPropertyInfoValues<long>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Services.SkuStats),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Services.SkuStats)obj).Total,
                Setter = static (obj, value) => { throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."); },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Total",
                JsonPropertyName = "total",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Services.SkuStats).GetProperty("Total", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(long), types: global::System.Type.EmptyTypes, modifiers: null),
            };
            // CreatePropertyInfo binds the description to the options; since Converter is null,
            // whatever converter the options resolve for long is used for this property.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<long>(options, info0);
            var info1 = new JsonPropertyInfoValues<long>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Services.SkuStats),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Services.SkuStats)obj).Available,
                Setter = static (obj, value) => { throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."); },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Available",
                JsonPropertyName = "available",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Services.SkuStats).GetProperty("Available", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(long), types: global::System.Type.EmptyTypes, modifiers: null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<long>(options, info1);
            var info2 = new JsonPropertyInfoValues<long>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Services.SkuStats),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Services.SkuStats)obj).LowStock,
                Setter = static (obj, value) => { throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."); },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LowStock",
                JsonPropertyName = "low_stock",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Services.SkuStats).GetProperty("LowStock", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(long), types: global::System.Type.EmptyTypes, modifiers: null),
            };
            // LowStock and OutOfStock use snake_case keys. The fast handler writes them through
            // PropName_low_stock and PropName_out_of_stock, which need the same text so that both
            // paths emit identical keys.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<long>(options, info2);
            var info3 = new JsonPropertyInfoValues<long>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Services.SkuStats),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Services.SkuStats)obj).OutOfStock,
                Setter = static (obj, value) => { throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."); },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "OutOfStock",
                JsonPropertyName = "out_of_stock",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Services.SkuStats).GetProperty("OutOfStock", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(long), types: global::System.Type.EmptyTypes, modifiers: null),
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo<long>(options, info3);
            // TotalValue is the only double member, so it uses JsonPropertyInfoValues<double> and
            // CreatePropertyInfo<double>; the other four members are long.
            var info4 = new JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Services.SkuStats),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Services.SkuStats)obj).TotalValue,
                Setter = static (obj, value) => { throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."); },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TotalValue",
                JsonPropertyName = "total_value",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Services.SkuStats).GetProperty("TotalValue", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(double), types: global::System.Type.EmptyTypes, modifiers: null),
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo<double>(options, info4);
            return properties;
        }
        /// <summary>
        /// Writes SkuStats as a flat object of five numbers in declaration order. Nothing is
        /// skipped, since every member is a value type, and a default instance writes all zeros.
        /// </summary>
        private void SkuStatsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::ObleNia.Services.SkuStats value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteNumber(PropName_total, (long)value.Total);
            writer.WriteNumber(PropName_available, (long)value.Available);
            writer.WriteNumber(PropName_low_stock, (long)value.LowStock);
            writer.WriteNumber(PropName_out_of_stock, (long)value.OutOfStock);
            // Utf8JsonWriter accepts only finite doubles, so a TotalValue of NaN or infinity makes
            // this call throw ArgumentException instead of writing output.
            writer.WriteNumber(PropName_total_value, (double)value.TotalValue);

            writer.WriteEndObject();
        }
        /// <summary>
        /// Positions 0 to 4 here must match the args indexes read by the creator lambda in
        /// Create_SkuStats: Total at 0 through TotalValue at 4. All five are declared non-nullable.
        /// </summary>
        private static JsonParameterInfoValues[] SkuStatsCtorParamInit()
        {
            return new JsonParameterInfoValues[]
            {
                new JsonParameterInfoValues
                {
                    Name = "Total",
                    ParameterType = typeof(long),
                    Position = 0,
                    IsNullable = false,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "Available",
                    ParameterType = typeof(long),
                    Position = 1,
                    IsNullable = false,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "LowStock",
                    ParameterType = typeof(long),
                    Position = 2,
                    IsNullable = false,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "OutOfStock",
                    ParameterType = typeof(long),
                    Position = 3,
                    IsNullable = false,
                    IsMemberInitializer = true
                },
                new JsonParameterInfoValues
                {
                    Name = "TotalValue",
                    ParameterType = typeof(double),
                    Position = 4,
                    IsNullable = false,
                    IsMemberInitializer = true
                }
            };
        }
        /// <summary>
        /// Cached lazily in the same way as SkuStats, for Dictionary&lt;string, object&gt;. The
        /// list response handler passes this instance when writing Meta.
        /// </summary>
        public JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, object>> DictionaryStringObject
        {
            get => field ??= (JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, object>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<string, object>));
        }

        /// <summary>
        /// Builds dictionary metadata with a creator but no fast handler. Writing the object-valued
        /// entries is therefore left to the dictionary converter that the library builds from this
        /// metadata.
        /// </summary>
        private JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, object>> Create_DictionaryStringObject(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<string, object>>(options, out JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, object>>? jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<string, object>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<string, object>>
                {
                    // The creator yields an empty dictionary, which reading fills one entry at a
                    // time. The default constructor compares keys ordinally, so keys that differ
                    // only in case are kept as separate entries.
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<string, object>(),
                    SerializeHandler = null
                };

                jsonTypeInfo = JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<string, object>, string, object>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Lazily cached metadata for Dictionary&lt;string, string&gt;, resolved through Options in
        /// the same way as the other properties.
        /// </summary>
        public JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, string>> DictionaryStringString
        {
            get => field ??= (JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, string>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<string, string>));
        }

        /// <summary>
        /// Unlike the object-valued dictionary, this one also gets a fast handler, because its
        /// string values can be written directly without looking up further metadata.
        /// </summary>
        private JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, string>> Create_DictionaryStringString(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<string, string>>(options, out JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, string>>? jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<string, string>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<string, string>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<string, string>(),
                    SerializeHandler = DictionaryStringStringSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<string, string>, string, string>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes each entry as a JSON property, in the dictionary's enumeration order. An empty
        /// dictionary writes {} and a null one writes null.
        /// </summary>
        private void DictionaryStringStringSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.Dictionary<string, string> value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            foreach (global::System.Collections.Generic.KeyValuePair<string, string> pair in value)
            {
                // Keys are written exactly as stored, with no naming policy applied. A null value
                // produces a JSON null for its key. Keys never repeat, since the dictionary holds
                // each key only once.
                writer.WriteString(pair.Key, pair.Value);
            }

            writer.WriteEndObject();
        }
        /// <summary>
        /// Lazily cached metadata for List&lt;BatchExecuteResult&gt;.
        /// </summary>
        public JsonTypeInfo<global::System.Collections.Generic.List<global::ObleNia.Models.BatchExecuteResult>> ListBatchExecuteResult
        {
            get => field ??= (JsonTypeInfo<global::System.Collections.Generic.List<global::ObleNia.Models.BatchExecuteResult>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ObleNia.Models.BatchExecuteResult>));
        }

        /// <summary>
        /// Builds list metadata whose creator starts from an empty list and whose fast handler
        /// writes the elements in index order.
        /// </summary>
        private JsonTypeInfo<global::System.Collections.Generic.List<global::ObleNia.Models.BatchExecuteResult>> Create_ListBatchExecuteResult(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ObleNia.Models.BatchExecuteResult>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::ObleNia.Models.BatchExecuteResult>>? jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ObleNia.Models.BatchExecuteResult>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ObleNia.Models.BatchExecuteResult>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::ObleNia.Models.BatchExecuteResult>(),
                    SerializeHandler = ListBatchExecuteResultSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ObleNia.Models.BatchExecuteResult>, global::ObleNia.Models.BatchExecuteResult>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes the list as a JSON array, one element per index from 0 to Count - 1, each through
        /// BatchExecuteResultSerializeHandler. An empty list writes [] and a null list writes null.
        /// </summary>
        private void ListBatchExecuteResultSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::ObleNia.Models.BatchExecuteResult> value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            // Count is re-read on every pass, so the list must not change size while it is being
            // written.
            for (int i = 0; i < value.Count; i++)
            {
                BatchExecuteResultSerializeHandler(writer, value[i]);
            }
            writer.WriteEndArray();
        }
    }
}
