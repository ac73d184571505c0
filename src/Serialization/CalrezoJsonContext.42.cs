/*
 * Serializes and describes three models for System.Text.Json: the SKU create response, the SKU
 * data nested inside it, and the SKU request. Each public type-info property asks
 * Options.GetTypeInfo for its type once and caches the result in a backing field. Each Create_
 * method builds object metadata from four parts: a creator lambda that fills init-only members
 * from an argument array, a property list, a parameter list whose positions index that array, and
 * a direct write handler. Writing a response runs SkuCreateResponseSerializeHandler, which hands
 * the nested data to SkuCreateDataSerializeHandler.
 */
using System.Text.Json.Serialization;

namespace ObleNia.Serialization;

internal partial class CalrezoJsonContext : JsonSerializerContext
{
    /// <summary>
    /// Writes a SkuCreateData as one JSON object with its members in a fixed order, using the
    /// PropName_ fields as keys. Value-typed members are always written. A string member is written
    /// only when it is non-null, so a null string leaves its key out rather than producing a JSON
    /// null.
    /// </summary>
    private void SkuCreateDataSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::ObleNia.Models.SkuCreateData? value)
    {
        // A null model becomes a JSON null literal. The early return keeps the writer from opening
        // an object that would then be left unclosed.
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }

        // The opening brace must be balanced by WriteEndObject at the end of the method. The only
        // early exit comes before this line.
        writer.WriteStartObject();
        // Created and Updated are DateTimeOffset values, so they are written unconditionally.
        // Utf8JsonWriter formats them as ISO 8601 text.
        writer.WriteString(PropName_created, value.Created);
        writer.WriteString(PropName_updated, value.Updated);
        {
            // Each string member is read once into a local, tested, and then written from that
            // local. For example, if OrganizationId is null, the output has no key for it, and the
            // next member follows directly after Updated.
            string? organizationid = value.OrganizationId;
            if (organizationid != null)
            {
                writer.WriteString(PropName_organization_id, organizationid);
            }
        }

        {
            // IvId follows the same pattern. It is one of the members the parameter list marks as
            // nullable, so leaving it out is expected here.
            string? ivid = value.IvId;
            if (ivid != null)
            {
                writer.WriteString(PropName_iv_id, ivid);
            }
        }

        {
            string? uid = value.Uid;
            if (uid != null)
            {
                writer.WriteString(PropName_u_id, uid);
            }
        }

        {
            string? productid = value.ProductId;
            if (productid != null)
            {
                writer.WriteString(PropName_product_id, productid);
            }
        }

        {
            // BranchId is left out when null. Consumers must treat a missing key and a null value
            // alike.
            string? branchid = value.BranchId;
            if (branchid != null)
            {
                writer.WriteString(PropName_branch_id, branchid);
            }
        }

        {
            string? categoryid = value.CategoryId;
            if (categoryid != null)
            {
                writer.WriteString(PropName_category_id, categoryid);
            }
        }

        // The block from here to ReorderThreshold writes value types, so zero and false are still
        // emitted. For example, Qty of 0 produces its key with the number 0, never an absent key.
        writer.WriteBoolean(PropName_available, value.Available);
        // Price is a decimal, and WriteNumber writes its decimal digits directly without
        // converting through double.
        writer.WriteNumber(PropName_price, value.Price);
        writer.WriteNumber(PropName_qty, value.Qty);
        writer.WriteNumber(PropName_max_qty, value.MaxQty);
        writer.WriteNumber(PropName_buffer, value.Buffer);
        writer.WriteNumber(PropName_reorder_threshold, value.ReorderThreshold);
        {
            // Barcode is checked for null here even though the parameter list marks it
            // non-nullable. The write path does not depend on that flag.
            string? barcode = value.Barcode;
            if (barcode != null)
            {
                writer.WriteString(PropName_barcode, barcode);
            }
        }

        {
            // The marketplace identifiers from here through NoonZsku are all marked nullable in
            // the parameter list. Each is left out independently when null.
            string? amazonasin = value.AmazonAsin;
            if (amazonasin != null)
            {
                writer.WriteString(PropName_amazon_asin, amazonasin);
            }
        }

        {
            string? amazonsku = value.AmazonSku;
            if (amazonsku != null)
            {
                writer.WriteString(PropName_amazon_sku, amazonsku);
            }
        }

        {
            string? gtin = value.Gtin;
            if (gtin != null)
            {
                writer.WriteString(PropName_gtin, gtin);
            }
        }

        {
            string? sallaid = value.SallaId;
            if (sallaid != null)
            {
                writer.WriteString(PropName_salla_id, sallaid);
            }
        }

        {
            string? zidid = value.ZidId;
            if (zidid != null)
            {
                writer.WriteString(PropName_zid_id, zidid);
            }
        }

        {
            string? noonnsku = value.NoonNsku;
            if (noonnsku != null)
            {
                writer.WriteString(PropName_noon_nsku, noonnsku);
            }
        }

        {
            string? noonzsku = value.NoonZsku;
            if (noonzsku != null)
            {
                writer.WriteString(PropName_noon_zsku, noonzsku);
            }
        }

        {
            // Hash is the last member written before the object is closed. It is also left out
            // when null.
            string? hash = value.Hash;
            if (hash != null)
            {
                writer.WriteString(PropName_hash, hash);
            }
        }

        // Closes the object opened at the top, so the writer's depth is balanced before control
        // returns to the caller.
        writer.WriteEndObject();
    }
    
    /// <summary>
    /// Describes 23 members of SkuCreateData, at positions 0 through 22, to the deserializer.
    /// Position is the slot in the argument array that receives that member's value.
    /// IsMemberInitializer marks each value as assigned through an object initializer rather than a
    /// real constructor parameter. IsNullable records whether null is acceptable: 9 entries allow
    /// it (IvId, BranchId, AmazonAsin, AmazonSku, Gtin, SallaId, ZidId, NoonNsku, NoonZsku), and
    /// the rest do not.
    /// </summary>
    private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] SkuCreateDataCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
    {
        new()
        {
            // Created and Updated take the first two slots, and as DateTimeOffset values they are
            // non-nullable.
            Name = "Created",
            ParameterType = typeof(global::System.DateTimeOffset),
            Position = 0,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Updated",
            ParameterType = typeof(global::System.DateTimeOffset),
            Position = 1,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "OrganizationId",
            ParameterType = typeof(string),
            Position = 2,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "IvId",
            ParameterType = typeof(string),
            Position = 3,
            IsNullable = true,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Uid",
            ParameterType = typeof(string),
            Position = 4,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "ProductId",
            ParameterType = typeof(string),
            Position = 5,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "BranchId",
            ParameterType = typeof(string),
            Position = 6,
            IsNullable = true,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "CategoryId",
            ParameterType = typeof(string),
            Position = 7,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Available",
            ParameterType = typeof(bool),
            Position = 8,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Price",
            ParameterType = typeof(decimal),
            Position = 9,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Qty",
            ParameterType = typeof(int),
            Position = 10,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "MaxQty",
            ParameterType = typeof(int),
            Position = 11,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Buffer",
            ParameterType = typeof(int),
            Position = 12,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "ReorderThreshold",
            ParameterType = typeof(int),
            Position = 13,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Barcode",
            ParameterType = typeof(string),
            Position = 14,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "AmazonAsin",
            ParameterType = typeof(string),
            Position = 15,
            IsNullable = true,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "AmazonSku",
            ParameterType = typeof(string),
            Position = 16,
            IsNullable = true,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Gtin",
            ParameterType = typeof(string),
            Position = 17,
            IsNullable = true,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "SallaId",
            ParameterType = typeof(string),
            Position = 18,
            IsNullable = true,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "ZidId",
            ParameterType = typeof(string),
            Position = 19,
            IsNullable = true,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "NoonNsku",
            ParameterType = typeof(string),
            Position = 20,
            IsNullable = true,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "NoonZsku",
            ParameterType = typeof(string),
            Position = 21,
            IsNullable = true,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Hash",
            ParameterType = typeof(string),
            Position = 22,
            IsNullable = false,
            IsMemberInitializer = true,
        },
    };
    /// <summary>
    /// The <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo"/> for <see cref="global::ObleNia.Models.SkuCreateResponse"/>.
    /// </summary>
    public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ObleNia.Models.SkuCreateResponse> SkuCreateResponse
    {
        // On first access, this asks Options for the type info, casts it to the typed form and
        // stores it in _SkuCreateResponse. Later reads return the stored instance without another
        // lookup.
        get => _SkuCreateResponse ?? (_SkuCreateResponse = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ObleNia.Models.SkuCreateResponse>)Options.GetTypeInfo(typeof(global::ObleNia.Models.SkuCreateResponse)));
    }

    /// <summary>
    /// Builds metadata for SkuCreateResponse against the given options. When
    /// TryGetTypeInfoForRuntimeCustomConverter succeeds, its info is used as is and no object
    /// metadata is built. Both paths then set OriginatingResolver.
    /// </summary>
    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ObleNia.Models.SkuCreateResponse> Create_SkuCreateResponse(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::ObleNia.Models.SkuCreateResponse>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ObleNia.Models.SkuCreateResponse> jsonTypeInfo))
        {
            // ObjectCreator is null, so instances are only created through the parameterized
            // creator. That creator receives an argument array ordered by the positions in
            // SkuCreateResponseCtorParamInit.
            global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::ObleNia.Models.SkuCreateResponse> objectInfo = new()
            {
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new global::ObleNia.Models.SkuCreateResponse()
                {
                    // The indexes here must match the positions in SkuCreateResponseCtorParamInit:
                    // Data 0, Message 1, Success 2, Timestamp 3. Reordering one side alone would
                    // place values into the wrong members or fail the casts.
                    Data = (global::ObleNia.Models.SkuCreateData)args[0],
                    Message = (string)args[1],
                    Success = (bool)args[2],
                    Timestamp = (string)args[3],
                },
                PropertyMetadataInitializer = _ => SkuCreateResponsePropInit(options),
                ConstructorParameterMetadataInitializer = SkuCreateResponseCtorParamInit,
                ConstructorAttributeProviderFactory = static () => typeof(global::ObleNia.Models.SkuCreateResponse).GetConstructor(global::System.Reflection.BindingFlags.Public|global::System.Reflection.BindingFlags.NonPublic|global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                SerializeHandler = SkuCreateResponseSerializeHandler
            };
            // Combines the options with the object description into a typed info. Setting
            // NumberHandling to null leaves number handling to the options.
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;
        }
        // Records this context as the source of the info on both the built path and the
        // custom-converter path.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
    /// <summary>
    /// Builds the four property descriptions for SkuCreateResponse in the order Data, Message,
    /// Success, Timestamp. The array length of 4 must equal the number of slots assigned below.
    /// </summary>
    private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] SkuCreateResponsePropInit(global::System.Text.Json.JsonSerializerOptions options)
    {
        var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

        var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::ObleNia.Models.SkuCreateData>()
        {
            // The getter casts the boxed object back to SkuCreateResponse. The setter always
            // throws because Data is init-only, so values arrive through the creator instead.
            // JsonPropertyName is null, so the JSON key comes from PropertyName and the options'
            // naming policy.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::ObleNia.Models.SkuCreateResponse),
            Converter = null,
            Getter = static obj => ((global::ObleNia.Models.SkuCreateResponse)obj).Data,
            Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Data",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::ObleNia.Models.SkuCreateResponse).GetProperty("Data", global::System.Reflection.BindingFlags.Public|global::System.Reflection.BindingFlags.NonPublic|global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(global::ObleNia.Models.SkuCreateData), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };
        // Each property is created with its own generic type, here SkuCreateData, so reads and
        // writes of that member stay typed.
        properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::ObleNia.Models.SkuCreateData>(options, info0);

        var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::ObleNia.Models.SkuCreateResponse),
            Converter = null,
            Getter = static obj => ((global::ObleNia.Models.SkuCreateResponse)obj).Message,
            Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Message",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::ObleNia.Models.SkuCreateResponse).GetProperty("Message", global::System.Reflection.BindingFlags.Public|global::System.Reflection.BindingFlags.NonPublic|global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };
        properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
        // Message is flagged as non-nullable on both read and write. This lets the serializer
        // reject a null Message when the options enforce nullable annotations. Data and Timestamp
        // carry no such flags.
        properties[1].IsGetNullable = false;
        properties[1].IsSetNullable = false;

        var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::ObleNia.Models.SkuCreateResponse),
            Converter = null,
            Getter = static obj => ((global::ObleNia.Models.SkuCreateResponse)obj).Success,
            Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Success",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::ObleNia.Models.SkuCreateResponse).GetProperty("Success", global::System.Reflection.BindingFlags.Public|global::System.Reflection.BindingFlags.NonPublic|global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(bool), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };
        // Success is a bool, so it needs no nullability flags.
        properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info2);

        var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::ObleNia.Models.SkuCreateResponse),
            Converter = null,
            Getter = static obj => ((global::ObleNia.Models.SkuCreateResponse)obj).Timestamp,
            Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Timestamp",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::ObleNia.Models.SkuCreateResponse).GetProperty("Timestamp", global::System.Reflection.BindingFlags.Public|global::System.Reflection.BindingFlags.NonPublic|global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };
        // Timestamp keeps the default nullability, matching its nullable constructor parameter.
        properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

        return properties;
    }
    /// <summary>
    /// Writes a SkuCreateResponse as a JSON object. It follows the same null rule as the data
    /// handler: a null model becomes a JSON null, and null members are left out.
    /// </summary>
    private void SkuCreateResponseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::ObleNia.Models.SkuCreateResponse? value)
    {
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();

        // Data is checked even though its declared type is non-nullable. The key is written only
        // together with a value, so the output never holds a key with nothing after it.
        global::ObleNia.Models.SkuCreateData dataValue = value.Data;
        if (dataValue != null)
        {
            // The property name must come before the nested object. Because dataValue is known to
            // be non-null here, the data handler's null branch is never reached from this call.
            writer.WritePropertyName(PropName_data);
            // Calls the nested handler directly, which writes the SkuCreateData object as the
            // value of the data key.
            SkuCreateDataSerializeHandler(writer, dataValue);
        }

        {
            string? message = value.Message;
            if (message != null)
            {
                writer.WriteString(PropName_message, message);
            }
        }

        // Success is written every time, so false appears in the output rather than being left
        // out.
        writer.WriteBoolean(PropName_success, value.Success);
        {
            // Timestamp is a string, so it is left out when null. This matches its nullable
            // parameter entry.
            string? timestampValue = value.Timestamp;
            if (timestampValue != null)
            {
                writer.WriteString(PropName_timestamp, timestampValue);
            }
        }

        // Closes the response object after all four members have been considered.
        writer.WriteEndObject();
    }
    
    /// <summary>
    /// Parameter list for SkuCreateResponse, with four slots that match the creator's argument
    /// indexes. Data and Timestamp accept null, and Message and Success do not.
    /// </summary>
    private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] SkuCreateResponseCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
    {
        new()
        {
            // Data takes slot 0, which is the args[0] cast to SkuCreateData in the creator.
            Name = "Data",
            ParameterType = typeof(global::ObleNia.Models.SkuCreateData),
            Position = 0,
            IsNullable = true,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Message",
            ParameterType = typeof(string),
            Position = 1,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Success",
            ParameterType = typeof(bool),
            Position = 2,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "Timestamp",
            ParameterType = typeof(string),
            Position = 3,
            IsNullable = true,
            IsMemberInitializer = true,
        },
    };
    /// <summary>
    /// The <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo"/> for <see cref="global::ObleNia.Models.SkuRequest"/>.
    /// </summary>
    public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ObleNia.Models.SkuRequest> SkuRequest
    {
        // Uses the same cache-on-first-read pattern as SkuCreateResponse, storing the result in
        // _SkuRequest.
        get => _SkuRequest ?? (_SkuRequest = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ObleNia.Models.SkuRequest>)Options.GetTypeInfo(typeof(global::ObleNia.Models.SkuRequest)));
    }

    /// <summary>
    /// Builds metadata for SkuRequest in the same way as Create_SkuCreateResponse. The
    /// custom-converter check comes first, then the object description with its creator, property
    /// and parameter initializers and write handler.
    /// </summary>
    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ObleNia.Models.SkuRequest> Create_SkuRequest(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::ObleNia.Models.SkuRequest>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ObleNia.Models.SkuRequest> jsonTypeInfo))
        {
            global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::ObleNia.Models.SkuRequest> objectInfo = new()
            {
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new global::ObleNia.Models.SkuRequest()
                {
                    // Fills 19 members from args[0] through args[18]. Unlike SkuCreateData, the
                    // numeric members here are double? and Available is bool?, so each unbox
                    // accepts either a boxed value or null. For example, a request without a price
                    // leaves Price null instead of 0.
                    BranchIvId = (string)args[0],
                    IvId = (string)args[1],
                    ProductIvId = (string)args[2],
                    CategoryId = (string)args[3],
                    Barcode = (string)args[4],
                    Gtin = (string)args[5],
                    Price = (double?)args[6],
                    Qty = (double?)args[7],
                    MaxQty = (double?)args[8],
                    Buffer = (double?)args[9],
                    ReorderThreshold = (double?)args[10],
                    Available = (bool?)args[11],
                    AmazonSku = (string)args[12],
                    AmazonAsin = (string)args[13],
                    NoonNsku = (string)args[14],
                    NoonZsku = (string)args[15],
                    SallaId = (string)args[16],
                    ZidId = (string)args[17],
                    UId = (string)args[18],
                },
                PropertyMetadataInitializer = _ => SkuRequestPropInit(options),
                ConstructorParameterMetadataInitializer = SkuRequestCtorParamInit,
                ConstructorAttributeProviderFactory = static () => typeof(global::ObleNia.Models.SkuRequest).GetConstructor(global::System.Reflection.BindingFlags.Public|global::System.Reflection.BindingFlags.NonPublic|global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                SerializeHandler = SkuRequestSerializeHandler
            };
            // Same as the response path: the options and the description are combined, and
            // NumberHandling is left to the options.
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;
        }
        // Marks this context as the source before the info is returned, whichever path produced
        // it.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
}
