#pragma warning disable CS8618, CS0169
namespace ObleNia.Serialization {
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;
    using global::ObleNia.Models;
    using global::ObleNia.Services;
    
    internal partial class CalrezoJsonContext : JsonSerializerContext, IJsonTypeInfoResolver {
        
        /// <summary>
        /// Describes the 28 values, at Positions 0 through 27, that a creator delegate for
        /// OrderResponse reads from its args array. Each entry's Position is its index in that
        /// array, so inserting an entry means renumbering every later one and the matching args[i]
        /// casts. Only Id, Created and Updated are marked non-nullable. Created and Updated are
        /// DateTime values, and Id is a non-nullable string.
        /// </summary>
        private static JsonParameterInfoValues[] OrderResponseCtorParamInit() => new JsonParameterInfoValues[] {
            new JsonParameterInfoValues {
                // IsMemberInitializer = true on every entry here means the value is assigned in an
                // object initializer rather than passed to a real constructor parameter, and it
                // relies on the Name matching the member it sets.
                Name = "Id",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "OrderStatus",
                ParameterType = typeof(string),
                Position = 1,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "PaymentStatus",
                ParameterType = typeof(string),
                Position = 2,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "FulfillmentStatus",
                ParameterType = typeof(string),
                Position = 3,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "Currency",
                ParameterType = typeof(string),
                Position = 4,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "CustomerName",
                ParameterType = typeof(string),
                Position = 5,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "CustomerEmail",
                ParameterType = typeof(string),
                Position = 6,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "CustomerPhone",
                ParameterType = typeof(string),
                Position = 7,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "ReceiverName",
                ParameterType = typeof(string),
                Position = 8,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "ReceiverPhone",
                ParameterType = typeof(string),
                Position = 9,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "TotalAmount",
                ParameterType = typeof(double?),
                Position = 10,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "VatAmount",
                ParameterType = typeof(double?),
                Position = 11,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "DiscountsAmount",
                ParameterType = typeof(double?),
                Position = 12,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "PaymentMethod",
                ParameterType = typeof(string),
                Position = 13,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "FulfillmentMethod",
                ParameterType = typeof(string),
                Position = 14,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "Source",
                ParameterType = typeof(string),
                Position = 15,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "SourceReference",
                ParameterType = typeof(string),
                Position = 16,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "SourceTransactionId",
                ParameterType = typeof(string),
                Position = 17,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "SourceTimeStamp",
                ParameterType = typeof(string),
                Position = 18,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "Destination",
                ParameterType = typeof(string),
                Position = 19,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "DestinationReference",
                ParameterType = typeof(string),
                Position = 20,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "Products",
                ParameterType = typeof(List<OrderProduct>),
                Position = 21,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "Skus",
                ParameterType = typeof(List<string>),
                Position = 22,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "ShippingAddress",
                ParameterType = typeof(object),
                Position = 23,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "RawPayload",
                ParameterType = typeof(object),
                Position = 24,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "Created",
                ParameterType = typeof(System.DateTime),
                Position = 25,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "Updated",
                ParameterType = typeof(System.DateTime),
                Position = 26,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "OrganizationId",
                ParameterType = typeof(string),
                Position = 27,
                IsNullable = true,
                IsMemberInitializer = true,
            }
        };
        /// <summary>
        /// The first read resolves the info through Options.GetTypeInfo and casts it to the generic
        /// form. The result is stored in _OrderStatusUpdate, so later reads return the same
        /// instance without asking Options again.
        /// </summary>
        public JsonTypeInfo<OrderStatusUpdate> OrderStatusUpdate => _OrderStatusUpdate ?? (_OrderStatusUpdate = (JsonTypeInfo<OrderStatusUpdate>)Options.GetTypeInfo(typeof(OrderStatusUpdate)));
        
        /// <summary>
        /// Produces the OrderStatusUpdate contract for the given options. Deserialization goes
        /// through a four-argument creator, property accessors come from OrderStatusUpdatePropInit,
        /// and writes go through OrderStatusUpdateSerializeHandler.
        /// </summary>
        private JsonTypeInfo<OrderStatusUpdate> Create_OrderStatusUpdate(JsonSerializerOptions options) {
            JsonTypeInfo<OrderStatusUpdate> jsonTypeInfo;
            // If the options hold a custom converter for OrderStatusUpdate, this call supplies the
            // type info built around that converter, and the metadata below is skipped entirely.
            if (!TryGetTypeInfoForRuntimeCustomConverter<OrderStatusUpdate>(options, out jsonTypeInfo)) {
                // ObjectCreator is null, so OrderStatusUpdate instances are only built through
                // ObjectWithParameterizedConstructorCreator. It reads args[0..3] in the order
                // OrderStatusUpdateCtorParamInit lists them, which is OrderStatus, PaymentStatus,
                // FulfillmentStatus and Notes. The property initializer ignores its argument and
                // uses the captured options. The attribute provider looks up the parameterless
                // instance constructor by reflection.
                JsonObjectInfoValues<OrderStatusUpdate> objectInfo = new JsonObjectInfoValues<OrderStatusUpdate> {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = args => new OrderStatusUpdate {
                        OrderStatus = ((global::System.String)args[0]),
                        PaymentStatus = ((global::System.String)args[1]),
                        FulfillmentStatus = ((global::System.String)args[2]),
                        Notes = ((global::System.String)args[3])
                    },
                    PropertyMetadataInitializer = _ => OrderStatusUpdatePropInit(options),
                    ConstructorParameterMetadataInitializer = OrderStatusUpdateCtorParamInit,
                    ConstructorAttributeProviderFactory = () => typeof(OrderStatusUpdate).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = OrderStatusUpdateSerializeHandler
                };
                
                // Combines the options with the values above into the JsonTypeInfo that the
                // serializer uses for OrderStatusUpdate.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<OrderStatusUpdate>(options, objectInfo);
                // A null NumberHandling sets no type-level override, so number handling comes from
                // the options.
                jsonTypeInfo.NumberHandling = null;
            }
            // Runs on both branches, so the converter-backed info and the metadata-built info are
            // both tagged with this context as their resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        
        /// <summary>
        /// Builds the four property descriptors in the same order the serialize handler writes
        /// them. Each getter casts the boxed object to OrderStatusUpdate. Each setter throws
        /// InvalidOperationException, because these members are filled during construction through
        /// the creator delegate and never set afterwards.
        /// </summary>
        private static JsonPropertyInfo[] OrderStatusUpdatePropInit(JsonSerializerOptions options) {
            // The array size of 4 must match the number of info blocks below. Adding a property
            // means growing this array and adding a matching info block.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[4];
            
            // JsonPropertyName is null, so the JSON name is derived from PropertyName under the
            // options' naming rules. No converter, ignore condition or number handling override is
            // set, so the defaults for string apply.
            JsonPropertyInfoValues<string> info0 = new JsonPropertyInfoValues<string> {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(OrderStatusUpdate),
                Converter = null,
                Getter = static obj => ((OrderStatusUpdate)obj).OrderStatus,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "OrderStatus",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(OrderStatusUpdate).GetProperty("OrderStatus", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Creates the runtime property info for OrderStatus from info0. The getter is used on
            // writes, and the throwing setter is never reached when instances come from the
            // creator delegate.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            
            // Same shape as info0, but for PaymentStatus. Only the getter, the PropertyName and
            // the reflection lookup name differ.
            JsonPropertyInfoValues<string> info1 = new JsonPropertyInfoValues<string> {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(OrderStatusUpdate),
                Converter = null,
                Getter = static obj => ((OrderStatusUpdate)obj).PaymentStatus,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PaymentStatus",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(OrderStatusUpdate).GetProperty("PaymentStatus", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Stored at index 1, matching PaymentStatus's Position 1 in
            // OrderStatusUpdateCtorParamInit.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
            
            // Describes FulfillmentStatus with the same string, public, non-virtual settings as
            // the two entries before it.
            JsonPropertyInfoValues<string> info2 = new JsonPropertyInfoValues<string> {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(OrderStatusUpdate),
                Converter = null,
                Getter = static obj => ((OrderStatusUpdate)obj).FulfillmentStatus,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FulfillmentStatus",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(OrderStatusUpdate).GetProperty("FulfillmentStatus", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Stored at index 2, matching FulfillmentStatus's constructor Position 2.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            // Describes Notes, the last of the four members. Its reflection lookup asks for a
            // string-typed instance property named Notes.
            JsonPropertyInfoValues<string> info3 = new JsonPropertyInfoValues<string> {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(OrderStatusUpdate),
                Converter = null,
                Getter = static obj => ((OrderStatusUpdate)obj).Notes,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Notes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(OrderStatusUpdate).GetProperty("Notes", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Stored at index 3, which fills the array. There are no further members and no
            // extension data property.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            return properties;
        }
        
        /// <summary>
        /// Writes an OrderStatusUpdate directly to the writer without walking the property
        /// metadata. Members are written in a fixed order: OrderStatus, PaymentStatus,
        /// FulfillmentStatus, Notes.
        /// </summary>
        private void OrderStatusUpdateSerializeHandler(Utf8JsonWriter writer, OrderStatusUpdate value) {
            // A null instance becomes a JSON null literal rather than an empty object.
            if (value == null) {
                writer.WriteNullValue();
                return;
            }
            // Every property is optional on output. Only non-null values are written, so an
            // instance whose four members are all null serializes as an empty object.
            writer.WriteStartObject();
            {
                // Each value is read once into a local, so the null check and the write use the
                // same string. For example, if OrderStatus is "shipped" and the other three are
                // null, the object gets exactly one member, named by PropName_order_status, with
                // the value "shipped".
                string __value_OrderStatus = value.OrderStatus;
                // Only null is skipped here. An empty string is not null, so it is still written
                // as an empty JSON string.
                if (__value_OrderStatus != null) {
                    writer.WriteString(PropName_order_status, __value_OrderStatus);
                }
            }
            {
                // Same rule as OrderStatus: the PropName_payment_status member appears only when
                // PaymentStatus is non-null.
                string __value_PaymentStatus = value.PaymentStatus;
                if (__value_PaymentStatus != null) {
                    writer.WriteString(PropName_payment_status, __value_PaymentStatus);
                }
            }
            {
                // FulfillmentStatus is written under PropName_fulfillment_status, and only when it
                // is non-null.
                string __value_FulfillmentStatus = value.FulfillmentStatus;
                if (__value_FulfillmentStatus != null) {
                    writer.WriteString(PropName_fulfillment_status, __value_FulfillmentStatus);
                }
            }
            {
                // Notes is the last member written, under PropName_notes, and it is left out when
                // null.
                string __value_Notes = value.Notes;
                if (__value_Notes != null) {
                    writer.WriteString(PropName_notes, __value_Notes);
                }
            }
            // Closes the object opened above. The writer must see exactly one end for that start.
            writer.WriteEndObject();
        }
        
        /// <summary>
        /// Lists the four creator arguments, all nullable strings marked as member initializers.
        /// Positions 0 through 3 are the args indices that the creator delegate in
        /// Create_OrderStatusUpdate casts. Reordering these entries without changing that delegate
        /// would put values into the wrong members.
        /// </summary>
        private static JsonParameterInfoValues[] OrderStatusUpdateCtorParamInit() => new JsonParameterInfoValues[] {
            new JsonParameterInfoValues {
                // Name must match the OrderStatus member, because it ties this argument to the
                // JSON property it is read from.
                Name = "OrderStatus",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "PaymentStatus",
                ParameterType = typeof(string),
                Position = 1,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "FulfillmentStatus",
                ParameterType = typeof(string),
                Position = 2,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new JsonParameterInfoValues {
                Name = "Notes",
                ParameterType = typeof(string),
                Position = 3,
                IsNullable = true,
                IsMemberInitializer = true,
            }
        };
        /// <summary>
        /// Caches the OrderUpdateData type info in _OrderUpdateData the same way OrderStatusUpdate
        /// does. The first read goes through Options.GetTypeInfo, and later reads return the stored
        /// instance.
        /// </summary>
        public JsonTypeInfo<OrderUpdateData> OrderUpdateData => _OrderUpdateData ?? (_OrderUpdateData = (JsonTypeInfo<OrderUpdateData>)Options.GetTypeInfo(typeof(OrderUpdateData)));
        
        /// <summary>
        /// Follows the same steps as Create_OrderStatusUpdate, with two creator arguments: Id, read
        /// from args[0] as a string, and Updated, read from args[1] as a plain object.
        /// SerializeHandler is null, so writing OrderUpdateData goes through the property metadata
        /// from OrderUpdateDataPropInit rather than a direct write method.
        /// </summary>
        private JsonTypeInfo<OrderUpdateData> Create_OrderUpdateData(JsonSerializerOptions options) {
            JsonTypeInfo<OrderUpdateData> jsonTypeInfo;
            // A runtime custom converter for OrderUpdateData, if the options have one, replaces
            // all of the metadata below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<OrderUpdateData>(options, out jsonTypeInfo)) {
                // ObjectCreator is again null, so OrderUpdateData is only created through the
                // two-argument delegate. The indices 0 and 1 must match the Positions given by
                // OrderUpdateDataCtorParamInit.
                JsonObjectInfoValues<OrderUpdateData> objectInfo = new JsonObjectInfoValues<OrderUpdateData> {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = args => new OrderUpdateData {
                        Id = ((global::System.String)args[0]),
                        Updated = ((global::System.Object)args[1])
                    },
                    PropertyMetadataInitializer = _ => OrderUpdateDataPropInit(options),
                    ConstructorParameterMetadataInitializer = OrderUpdateDataCtorParamInit,
                    ConstructorAttributeProviderFactory = () => typeof(OrderUpdateData).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = null
                };
                
                // Builds the OrderUpdateData type info from the options and the values above.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<OrderUpdateData>(options, objectInfo);
                // With no type-level NumberHandling, number handling for OrderUpdateData falls
                // back to the options.
                jsonTypeInfo.NumberHandling = null;
            }
            // Tags the result with this context on both branches, as in Create_OrderStatusUpdate,
            // before it is returned.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
