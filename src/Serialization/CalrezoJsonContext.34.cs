/*
 * Supplies System.Text.Json with hand-built metadata for two models, PaginationMeta and
 * PingResponse, as part of the partial CalrezoJsonContext. For each model, a property initializer
 * describes the properties: accessors, JSON names, and ignore and required flags. A
 * constructor-parameter initializer lists the values supplied when an instance is created, and a
 * serialize handler writes an instance straight to a Utf8JsonWriter. Create_PingResponse bundles
 * these pieces into one JsonTypeInfo, and the PingResponse property resolves that info through
 * Options once and then keeps it in _PingResponse. Every non-null setter here throws, so read
 * values reach new objects only through the creator's argument array.
 */
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Models = ObleNia.Models;

namespace ObleNia.Serialization;

internal partial class CalrezoJsonContext : JsonSerializerContext {
  /// <summary>
  /// Returns eight entries in declaration order. The array size must match the number of slots
  /// filled below, because any slot left unassigned stays null.
  /// </summary>
  private static JsonPropertyInfo[] PaginationMetaPropInit(JsonSerializerOptions options) {
    JsonPropertyInfo[] properties = new JsonPropertyInfo[8];
    // JsonPropertyName is null, so the JSON key for Page comes from PropertyName after any naming
    // policy in the options is applied. The setter throws because values are assigned through
    // member initializers at creation instead.
    JsonPropertyInfoValues<int> info0 = new JsonPropertyInfoValues<int> { IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(Models.PaginationMeta), Converter = null, Getter = obj => ((Models.PaginationMeta)obj).Page, Setter = (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Page", JsonPropertyName = null, AttributeProviderFactory = () => typeof(Models.PaginationMeta).GetProperty("Page", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int), Array.Empty<Type>(), null) };
    properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
    JsonPropertyInfoValues<int> info1 = new JsonPropertyInfoValues<int> { IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(Models.PaginationMeta), Converter = null, Getter = obj => ((Models.PaginationMeta)obj).PerPage, Setter = (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "PerPage", JsonPropertyName = null, AttributeProviderFactory = () => typeof(Models.PaginationMeta).GetProperty("PerPage", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int), Array.Empty<Type>(), null) };
    properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
    // Total and TotalItems carry explicit JSON names, "total" and "total_items", which take
    // precedence over any naming policy.
    JsonPropertyInfoValues<int> info2 = new JsonPropertyInfoValues<int> { IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(Models.PaginationMeta), Converter = null, Getter = obj => ((Models.PaginationMeta)obj).Total, Setter = (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Total", JsonPropertyName = "total", AttributeProviderFactory = () => typeof(Models.PaginationMeta).GetProperty("Total", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int), Array.Empty<Type>(), null) };
    properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
    JsonPropertyInfoValues<int> info3 = new JsonPropertyInfoValues<int> { IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(Models.PaginationMeta), Converter = null, Getter = obj => ((Models.PaginationMeta)obj).TotalItems, Setter = (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "TotalItems", JsonPropertyName = "total_items", AttributeProviderFactory = () => typeof(Models.PaginationMeta).GetProperty("TotalItems", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int), Array.Empty<Type>(), null) };
    properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);
    // ResolvedTotal is registered with JsonIgnoreCondition.Always and has neither getter nor
    // setter, so it is never read or written. It is also absent from the serialize handler and
    // from the constructor parameter list.
    JsonPropertyInfoValues<int> info4 = new JsonPropertyInfoValues<int> { IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(Models.PaginationMeta), Converter = null, Getter = null, Setter = null, IgnoreCondition = JsonIgnoreCondition.Always, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "ResolvedTotal", JsonPropertyName = null, AttributeProviderFactory = () => typeof(Models.PaginationMeta).GetProperty("ResolvedTotal", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int), Array.Empty<Type>(), null) };
    properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);
    JsonPropertyInfoValues<int> info5 = new JsonPropertyInfoValues<int> { IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(Models.PaginationMeta), Converter = null, Getter = obj => ((Models.PaginationMeta)obj).TotalPages, Setter = (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "TotalPages", JsonPropertyName = null, AttributeProviderFactory = () => typeof(Models.PaginationMeta).GetProperty("TotalPages", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int), Array.Empty<Type>(), null) };
    properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);
    // The generic argument must match the property's CLR type, since both the getter cast and the
    // GetProperty lookup assume bool here.
    JsonPropertyInfoValues<bool> info6 = new JsonPropertyInfoValues<bool> { IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(Models.PaginationMeta), Converter = null, Getter = obj => ((Models.PaginationMeta)obj).HasNext, Setter = (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "HasNext", JsonPropertyName = null, AttributeProviderFactory = () => typeof(Models.PaginationMeta).GetProperty("HasNext", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), Array.Empty<Type>(), null) };
    properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);
    JsonPropertyInfoValues<bool> info7 = new JsonPropertyInfoValues<bool> { IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(Models.PaginationMeta), Converter = null, Getter = obj => ((Models.PaginationMeta)obj).HasPrev, Setter = (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "HasPrev", JsonPropertyName = null, AttributeProviderFactory = () => typeof(Models.PaginationMeta).GetProperty("HasPrev", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), Array.Empty<Type>(), null) };
    properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);
    return properties;
  }
  /// <summary>
  /// Writes seven members in a fixed order and leaves out the ignored ResolvedTotal. Keys come from
  /// the PropName_ fields rather than from the property metadata above, so renaming a JSON key
  /// there must be repeated here to keep both paths producing the same output.
  /// </summary>
  private void PaginationMetaSerializeHandler(Utf8JsonWriter writer, Models.PaginationMeta value) {
    writer.WriteStartObject();
    writer.WriteNumber(PropName_page, value.Page);
    writer.WriteNumber(PropName_per_page, value.PerPage);
    writer.WriteNumber(PropName_total, value.Total);
    writer.WriteNumber(PropName_total_items, value.TotalItems);
    writer.WriteNumber(PropName_total_pages, value.TotalPages);
    writer.WriteBoolean(PropName_has_next, value.HasNext);
    writer.WriteBoolean(PropName_has_prev, value.HasPrev);
    writer.WriteEndObject();
  }
  /// <summary>
  /// Lists seven creation-time values, one for each property except ResolvedTotal. Each Position is
  /// the index into the argument array that the object creator reads, so this order must stay in
  /// step with it. IsMemberInitializer marks these as object-initializer assignments rather than
  /// real constructor parameters, which is how the init-only properties receive their values.
  /// </summary>
  private static JsonParameterInfoValues[] PaginationMetaCtorParamInit() {
    return new JsonParameterInfoValues[] {
      new JsonParameterInfoValues { Name = "Page", ParameterType = typeof(int), Position = 0, IsNullable = false, IsMemberInitializer = true },
      new JsonParameterInfoValues { Name = "PerPage", ParameterType = typeof(int), Position = 1, IsNullable = false, IsMemberInitializer = true },
      new JsonParameterInfoValues { Name = "Total", ParameterType = typeof(int), Position = 2, IsNullable = false, IsMemberInitializer = true },
      new JsonParameterInfoValues { Name = "TotalItems", ParameterType = typeof(int), Position = 3, IsNullable = false, IsMemberInitializer = true },
      new JsonParameterInfoValues { Name = "TotalPages", ParameterType = typeof(int), Position = 4, IsNullable = false, IsMemberInitializer = true },
      new JsonParameterInfoValues { Name = "HasNext", ParameterType = typeof(bool), Position = 5, IsNullable = false, IsMemberInitializer = true },
      new JsonParameterInfoValues { Name = "HasPrev", ParameterType = typeof(bool), Position = 6, IsNullable = false, IsMemberInitializer = true }
    };
  }
  /// <summary>
  /// The first read asks Options for the type info and stores it in _PingResponse. Later reads
  /// return the stored instance without another lookup.
  /// </summary>
  public JsonTypeInfo<Models.PingResponse> PingResponse { get { return _PingResponse ?? (_PingResponse = (JsonTypeInfo<Models.PingResponse>)Options.GetTypeInfo(typeof(Models.PingResponse))); } }
  private JsonTypeInfo<Models.PingResponse> Create_PingResponse(JsonSerializerOptions options) {
    // If the options supply a custom converter for PingResponse, that converter's type info is
    // used as is, and none of the metadata below is built.
    if (!TryGetTypeInfoForRuntimeCustomConverter<Models.PingResponse>(options, out JsonTypeInfo<Models.PingResponse> jsonTypeInfo)) {
      // ObjectCreator is null, so reading goes through the parameterized creator: args[0] becomes
      // Message and args[1] becomes Timestamp, matching Positions 0 and 1 in
      // PingResponseCtorParamInit. The property initializer ignores its argument and uses the
      // options captured here. The attribute provider looks up the parameterless constructor.
      JsonObjectInfoValues<Models.PingResponse> info = new JsonObjectInfoValues<Models.PingResponse> {
        ObjectCreator = null,
        ObjectWithParameterizedConstructorCreator = args => new Models.PingResponse { Message = (string)args[0], Timestamp = (string)args[1] },
        PropertyMetadataInitializer = _ => PingResponsePropInit(options),
        ConstructorParameterMetadataInitializer = PingResponseCtorParamInit,
        ConstructorAttributeProviderFactory = () => typeof(Models.PingResponse).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null),
        SerializeHandler = PingResponseSerializeHandler
      };
      jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Models.PingResponse>(options, info);
      // A null value leaves number handling to whatever the options themselves specify.
      jsonTypeInfo.NumberHandling = null;
    }
    // Set on both branches, including when a custom converter supplied the info, so the info
    // always records this context as its resolver.
    jsonTypeInfo.OriginatingResolver = this;
    return jsonTypeInfo;
  }
  /// <summary>
  /// Builds two string entries, Message and Timestamp, both marked required and non-nullable.
  /// Because they are required, deserializing a JSON object that lacks either key fails instead of
  /// producing an instance with a null string.
  /// </summary>
  private static JsonPropertyInfo[] PingResponsePropInit(JsonSerializerOptions options) {
    JsonPropertyInfo[] properties = new JsonPropertyInfo[2];
    JsonPropertyInfoValues<string> info0 = new JsonPropertyInfoValues<string> { IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(Models.PingResponse), Converter = null, Getter = obj => ((Models.PingResponse)obj).Message, Setter = (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Message", JsonPropertyName = null, AttributeProviderFactory = () => typeof(Models.PingResponse).GetProperty("Message", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null) };
    properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
    properties[0].IsRequired = true;
    // The nullability flags declare that the getter never yields null and the setter never accepts
    // it, for the options' nullable-annotation checks to use.
    properties[0].IsGetNullable = false;
    properties[0].IsSetNullable = false;
    JsonPropertyInfoValues<string> info1 = new JsonPropertyInfoValues<string> { IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(Models.PingResponse), Converter = null, Getter = obj => ((Models.PingResponse)obj).Timestamp, Setter = (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Timestamp", JsonPropertyName = null, AttributeProviderFactory = () => typeof(Models.PingResponse).GetProperty("Timestamp", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null) };
    properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
    properties[1].IsRequired = true;
    properties[1].IsGetNullable = false;
    properties[1].IsSetNullable = false;
    return properties;
  }
  /// <summary>
  /// A null model is written as a JSON null rather than as an empty object.
  /// </summary>
  private void PingResponseSerializeHandler(Utf8JsonWriter writer, Models.PingResponse value) {
    if (value == null) { writer.WriteNullValue(); return; }
    writer.WriteStartObject();
    // Null strings are skipped instead of being written as JSON nulls. For example, with Message
    // "ok" and Timestamp null, the output is an object holding only the message entry.
    string message = value.Message; if (message != null) { writer.WriteString(PropName_message, message); }
    string timestamp = value.Timestamp; if (timestamp != null) { writer.WriteString(PropName_timestamp, timestamp); }
    writer.WriteEndObject();
  }
  /// <summary>
  /// Positions 0 and 1 are the indexes that the creator in Create_PingResponse reads from args.
  /// Reordering these entries without changing that creator would swap Message and Timestamp.
  /// </summary>
  private static JsonParameterInfoValues[] PingResponseCtorParamInit() {
    return new JsonParameterInfoValues[] {
      new JsonParameterInfoValues { Name = "Message", ParameterType = typeof(string), Position = 0, IsNullable = false, IsMemberInitializer = true },
      new JsonParameterInfoValues { Name = "Timestamp", ParameterType = typeof(string), Position = 1, IsNullable = false, IsMemberInitializer = true }
    };
  }
}
