#pragma warning disable CS0162, CS0219, CS1591, IL2026, IL2111, IL3050

namespace ObleNia.Serialization
{
    using System;
    using global::ObleNia.Models;
    using global::System.Buffers;
    using global::System.Collections.Generic;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Converters;
    using global::System.Text.Json.Serialization.Metadata;

    internal partial class CalrezoJsonContext
    {
        /// <summary>
        /// Describes the fifteen values the serializer collects before it creates a
        /// CategoryResponse. Position is the index into the args array that the creator delegate
        /// reads, so this order must match that delegate's casts. IsMemberInitializer marks each
        /// entry as an init property assigned in an object initializer, not a real constructor
        /// argument. This is how init-only members get values without calling their setters.
        /// </summary>
        private static JsonParameterInfoValues[] CategoryResponseCtorParamInit() => new JsonParameterInfoValues[]
        {
            new JsonParameterInfoValues
            {
                // IsNullable records whether the value accepts null. It is false for Id and Code
                // and for the value-typed counts and timestamps. It is true for the optional
                // strings and the lists.
                Name = "Id",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Code",
                ParameterType = typeof(string),
                Position = 1,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "NameEn",
                ParameterType = typeof(string),
                Position = 2,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "NameAr",
                ParameterType = typeof(string),
                Position = 3,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Image",
                ParameterType = typeof(string),
                Position = 4,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Parent",
                ParameterType = typeof(string),
                Position = 5,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Path",
                ParameterType = typeof(global::System.Collections.Generic.List<string>),
                Position = 6,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Children",
                ParameterType = typeof(global::System.Collections.Generic.List<string>),
                Position = 7,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "ChildCount",
                ParameterType = typeof(int),
                Position = 8,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Depth",
                ParameterType = typeof(int),
                Position = 9,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "ProductIds",
                ParameterType = typeof(global::System.Collections.Generic.List<string>),
                Position = 10,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "ProductCount",
                ParameterType = typeof(int),
                Position = 11,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Created",
                ParameterType = typeof(global::System.DateTime),
                Position = 12,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Updated",
                ParameterType = typeof(global::System.DateTime),
                Position = 13,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "OrganizationId",
                ParameterType = typeof(string),
                Position = 14,
                IsNullable = true,
                IsMemberInitializer = true,
            },
        };

        /// <summary>
        /// Typed metadata for DaySchedule, built on first access and reused afterwards.
        /// </summary>
        public JsonTypeInfo<global::ObleNia.Models.DaySchedule> DaySchedule
        {
            // Going through Options.GetTypeInfo, rather than calling Create_DaySchedule directly,
            // lets the options' resolver supply the metadata. The ??= stores the result so later
            // reads skip the lookup.
            get => _DaySchedule ??= (JsonTypeInfo<global::ObleNia.Models.DaySchedule>)Options.GetTypeInfo(typeof(global::ObleNia.Models.DaySchedule));
        }

        /// <summary>
        /// Called with the options being resolved. Returns the metadata the serializer uses for
        /// both reading and writing DaySchedule.
        /// </summary>
        private JsonTypeInfo<global::ObleNia.Models.DaySchedule> Create_DaySchedule(JsonSerializerOptions options)
        {
            // If the options carry a converter for DaySchedule, the helper wraps it and the
            // generated description below is skipped. In that case the handler and creator in this
            // block are not used.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ObleNia.Models.DaySchedule>(options, out JsonTypeInfo<global::ObleNia.Models.DaySchedule> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::ObleNia.Models.DaySchedule> objectInfo = new JsonObjectInfoValues<global::ObleNia.Models.DaySchedule>
                {
                    // ObjectCreator is null, so there is no parameterless path. The serializer
                    // collects values into args by Position from DayScheduleCtorParamInit, and
                    // this lambda builds the object with an initializer. The casts must agree with
                    // those positions. For example, args[2] is unboxed as bool, so swapping Closed
                    // and Periods in the table would make the cast throw.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::ObleNia.Models.DaySchedule() { Open = (string)args[0], Close = (string)args[1], Closed = (bool)args[2], Periods = (global::System.Collections.Generic.List<global::ObleNia.Models.DayTimeWindow>)args[3] },
                    PropertyMetadataInitializer = _ => DaySchedulePropInit(options),
                    ConstructorParameterMetadataInitializer = DayScheduleCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::ObleNia.Models.DaySchedule).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = DayScheduleSerializeHandler,
                };

                // CreateObjectInfo combines the options with the delegates above. The property and
                // parameter arrays come from the initializer callbacks rather than being built
                // here.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // Null leaves number handling to whatever the options specify.
                jsonTypeInfo.NumberHandling = null;
            }

            // Records this context as the source of the metadata. This runs on both paths,
            // including when a runtime converter was found.
            jsonTypeInfo.OriginatingResolver = this;
            // The same instance is what the DaySchedule accessor caches after Options.GetTypeInfo
            // returns it.
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds metadata for the four DaySchedule properties, in the same order the serialize
        /// handler writes them. Each entry maps a CLR name to its camel-case JSON name and supplies
        /// a getter.
        /// </summary>
        private static JsonPropertyInfo[] DaySchedulePropInit(JsonSerializerOptions options)
        {
            // The size must equal the number of infoN entries stored below, or a slot would be
            // left null.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[4];

            // The setter throws because Open is init-only. Reading still works, since the value
            // arrives through the Position 0 parameter and the creator lambda instead of this
            // setter.
            JsonPropertyInfoValues<string?> info0 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.DaySchedule),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.DaySchedule)obj).Open,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Open",
                JsonPropertyName = "open",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.DaySchedule).GetProperty("Open", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Converter is null, so the string converter is taken from the options when this
            // property info is created.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<string?>(options, info0);
            // Close follows the same shape as Open: a nullable string, a throwing setter, and the
            // JSON name close.
            JsonPropertyInfoValues<string?> info1 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.DaySchedule),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.DaySchedule)obj).Close,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Close",
                JsonPropertyName = "close",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.DaySchedule).GetProperty("Close", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Stored at index 1, matching its place in the handler's write order.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string?>(options, info1);
            // Closed is a non-nullable bool, so unlike the other three properties it gets no
            // null-skipping in the serialize handler.
            JsonPropertyInfoValues<bool> info2 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.DaySchedule),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.DaySchedule)obj).Closed,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Closed",
                JsonPropertyName = "closed",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.DaySchedule).GetProperty("Closed", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info2);
            // The converter for List of DayTimeWindow is resolved from the options. Its elements
            // in turn use the DayTimeWindow metadata defined further down.
            JsonPropertyInfoValues<global::System.Collections.Generic.List<global::ObleNia.Models.DayTimeWindow>?> info3 = new JsonPropertyInfoValues<global::System.Collections.Generic.List<global::ObleNia.Models.DayTimeWindow>?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.DaySchedule),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.DaySchedule)obj).Periods,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Periods",
                JsonPropertyName = "periods",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.DaySchedule).GetProperty("Periods", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<global::ObleNia.Models.DayTimeWindow>), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Last of the four slots. The array is now fully populated.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<global::ObleNia.Models.DayTimeWindow>?>(options, info3);
            // Handed to the serializer through PropertyMetadataInitializer in Create_DaySchedule.
            return properties;
        }

        /// <summary>
        /// Fast-path writer the serializer can use in place of the metadata-driven converter. It
        /// must emit the same JSON names as DaySchedulePropInit so that written output reads back
        /// correctly.
        /// </summary>
        private void DayScheduleSerializeHandler(Utf8JsonWriter writer, global::ObleNia.Models.DaySchedule? value)
        {
            // A null DaySchedule becomes a JSON null literal, not an empty object.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Every write below lands inside this object until WriteEndObject.
            writer.WriteStartObject();
            // Each getter is read once into a local, so the null check and the write see the same
            // value.
            string? valueOpen = value.Open;
            // Null strings are left out rather than written as null. For example, Open = "09:00",
            // Close = null, Closed = false, Periods = null produces an object holding only open
            // and closed.
            if (valueOpen != null)
            {
                writer.WriteString(PropName_open, valueOpen);
            }

            string? valueClose = value.Close;
            if (valueClose != null)
            {
                writer.WriteString(PropName_close, valueClose);
            }

            // Always written, so closed appears even when the day has no times.
            writer.WriteBoolean(PropName_closed, value.Closed);
            // A null list is skipped entirely. An empty list still writes an empty array.
            List<global::ObleNia.Models.DayTimeWindow>? valuePeriods = value.Periods;
            if (valuePeriods != null)
            {
                // The property name is written first. The list handler then writes the array as
                // its value.
                writer.WritePropertyName(PropName_periods);
                // Delegates to the list handler in this context, which writes the DayTimeWindow
                // entries.
                ListDayTimeWindowSerializeHandler(writer, valuePeriods);
            }

            // Pairs with WriteStartObject above. Returning between the two would leave the writer
            // inside an unclosed object.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Positions 0 to 3 match the args indexes cast in the DaySchedule creator lambda.
        /// </summary>
        private static JsonParameterInfoValues[] DayScheduleCtorParamInit() => new JsonParameterInfoValues[]
        {
            new JsonParameterInfoValues
            {
                // All four entries are member initializers, so the creator calls the parameterless
                // constructor. This matches the empty-signature lookup in
                // ConstructorAttributeProviderFactory.
                Name = "Open",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Close",
                ParameterType = typeof(string),
                Position = 1,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Closed",
                ParameterType = typeof(bool),
                Position = 2,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Periods",
                ParameterType = typeof(global::System.Collections.Generic.List<global::ObleNia.Models.DayTimeWindow>),
                Position = 3,
                IsNullable = true,
                IsMemberInitializer = true,
            },
        };

        /// <summary>
        /// Same lazy, cached pattern as DaySchedule, for the element type of Periods.
        /// </summary>
        public JsonTypeInfo<global::ObleNia.Models.DayTimeWindow> DayTimeWindow
        {
            get => _DayTimeWindow ??= (JsonTypeInfo<global::ObleNia.Models.DayTimeWindow>)Options.GetTypeInfo(typeof(global::ObleNia.Models.DayTimeWindow));
        }

        /// <summary>
        /// Builds DayTimeWindow metadata the same way Create_DaySchedule does, with two members
        /// instead of four.
        /// </summary>
        private JsonTypeInfo<global::ObleNia.Models.DayTimeWindow> Create_DayTimeWindow(JsonSerializerOptions options)
        {
            // Same runtime-converter check as in Create_DaySchedule.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ObleNia.Models.DayTimeWindow>(options, out JsonTypeInfo<global::ObleNia.Models.DayTimeWindow> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::ObleNia.Models.DayTimeWindow> objectInfo = new JsonObjectInfoValues<global::ObleNia.Models.DayTimeWindow>
                {
                    // args[0] and args[1] map to Open and Close through
                    // DayTimeWindowCtorParamInit. A JSON property that is absent leaves its slot
                    // at the parameter's default, so that time ends up null.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::ObleNia.Models.DayTimeWindow() { Open = (string?)args[0], Close = (string?)args[1] },
                    PropertyMetadataInitializer = _ => DayTimeWindowPropInit(options),
                    ConstructorParameterMetadataInitializer = DayTimeWindowCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::ObleNia.Models.DayTimeWindow).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = DayTimeWindowSerializeHandler,
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // As for DaySchedule, number handling comes from the options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both paths, as in Create_DaySchedule.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Two properties, Open and Close, both nullable strings with init-only setters that throw
        /// if used.
        /// </summary>
        private static JsonPropertyInfo[] DayTimeWindowPropInit(JsonSerializerOptions options)
        {
            // Length two matches info0 and info1 below.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[2];

            JsonPropertyInfoValues<string?> info0 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.DayTimeWindow),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.DayTimeWindow)obj).Open,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Open",
                JsonPropertyName = "open",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.DayTimeWindow).GetProperty("Open", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // The string converter again comes from the options, because Converter is null.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<string?>(options, info0);
            // Close mirrors Open: the same getter shape, the same throwing setter, and the JSON
            // name close.
            JsonPropertyInfoValues<string?> info1 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ObleNia.Models.DayTimeWindow),
                Converter = null,
                Getter = static obj => ((global::ObleNia.Models.DayTimeWindow)obj).Close,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Close",
                JsonPropertyName = "close",
                AttributeProviderFactory = static () => typeof(global::ObleNia.Models.DayTimeWindow).GetProperty("Close", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Second and final slot. The returned array feeds PropertyMetadataInitializer in
            // Create_DayTimeWindow.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string?>(options, info1);
            return properties;
        }

        /// <summary>
        /// Writes a DayTimeWindow directly. It must use the same open and close names as
        /// DayTimeWindowPropInit.
        /// </summary>
        private void DayTimeWindowSerializeHandler(Utf8JsonWriter writer, global::ObleNia.Models.DayTimeWindow value)
        {
            // A null window is written as a JSON null value.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Each window becomes its own JSON object.
            writer.WriteStartObject();
            // As in the DaySchedule handler, null times are omitted. A window with both times null
            // serializes as an empty object.
            string? valueOpen = value.Open;
            if (valueOpen != null)
            {
                writer.WriteString(PropName_open, valueOpen);
            }

            string? valueClose = value.Close;
            if (valueClose != null)
            {
                writer.WriteString(PropName_close, valueClose);
            }

            // Closes the object opened above. Nothing else is written for a window.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Positions 0 and 1 match args[0] and args[1] in the DayTimeWindow creator.
        /// </summary>
        private static JsonParameterInfoValues[] DayTimeWindowCtorParamInit() => new JsonParameterInfoValues[]
        {
            new JsonParameterInfoValues
            {
                Name = "Open",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues
            {
                Name = "Close",
                ParameterType = typeof(string),
                Position = 1,
                IsNullable = true,
                IsMemberInitializer = true,
            },
        };

        /// <summary>
        /// Typed metadata for ErrorResponse, resolved through the options on first access and
        /// cached.
        /// </summary>
        public JsonTypeInfo<global::ObleNia.Models.ErrorResponse> ErrorResponse
        {
            // The cast expects Options to return JsonTypeInfo for ErrorResponse. Metadata of
            // another shape from the resolver would make it throw InvalidCastException.
            get => _ErrorResponse ??= (JsonTypeInfo<global::ObleNia.Models.ErrorResponse>)Options.GetTypeInfo(typeof(global::ObleNia.Models.ErrorResponse));
        }
    }
}
