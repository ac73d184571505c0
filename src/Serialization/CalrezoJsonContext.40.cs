/*
 * Describes, for System.Text.Json, how two response models are built from JSON and written back
 * out, as part of a serializer context split over several partial declarations.
 * ProductResponseCtorParamInit lists ProductResponse's 39 creation values by position. The
 * QueueJobStatusResponse property caches its type info in _QueueJobStatusResponse on first access
 * by asking Options for it. Create_QueueJobStatusResponse then supplies the object metadata for
 * that type, unless a runtime custom converter already covers it. The creator delegate, the
 * per-position parameter list and the property metadata must agree on index order, because values
 * are passed between them only as an untyped args array.
 */
#nullable disable
namespace ObleNia.Serialization
{
    using global::System;
    using global::System.Buffers;
    using global::System.CodeDom.Compiler;
    using global::System.Diagnostics;
    using global::System.Reflection;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;
    using global::ObleNia.Models;
    using global::ObleNia.Serialization;
    using global::ObleNia.Services;

    /// <summary>
    /// Source-generated JSON serializer context.
    /// </summary>
    internal partial class CalrezoJsonContext : JsonSerializerContext
    {
        /// <summary>
        /// Builds a fresh array on every call, so callers can't share or mutate one instance. Each
        /// entry's Position is the index in the args array that the ProductResponse creator reads,
        /// running without gaps from 0 to 38. Every entry has IsMemberInitializer set to true,
        /// meaning the value is assigned through an object initializer on the new instance, not
        /// passed to a constructor. IsNullable is false for Id and IvId and for the bool and
        /// DateTime members. It is true for the other strings, the double? values and the
        /// List&lt;string&gt; values.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] ProductResponseCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                // Worked example of the indexing: Id is args[0] and IvId is args[1]. AveragePrice
                // is args[11] and OrganizationId is args[38], so the creator receives 39 values in
                // total. Inserting or reordering an entry here without updating the creator's
                // indices would assign values to the wrong members. A mismatch between string,
                // double?, bool, DateTime and List<string> positions would make the creator's
                // casts fail at run time.
                Name = "Id",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "IvId",
                ParameterType = typeof(string),
                Position = 1,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "NameEn",
                ParameterType = typeof(string),
                Position = 2,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "NameAr",
                ParameterType = typeof(string),
                Position = 3,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "DescEn",
                ParameterType = typeof(string),
                Position = 4,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "DescAr",
                ParameterType = typeof(string),
                Position = 5,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "BrandId",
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
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Barcode",
                ParameterType = typeof(string),
                Position = 8,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Gtin",
                ParameterType = typeof(string),
                Position = 9,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Asin",
                ParameterType = typeof(string),
                Position = 10,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "AveragePrice",
                ParameterType = typeof(double?),
                Position = 11,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "AveragePriceAfterVat",
                ParameterType = typeof(double?),
                Position = 12,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "VatValue",
                ParameterType = typeof(double?),
                Position = 13,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "IsEnabled",
                ParameterType = typeof(bool),
                Position = 14,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "IsPom",
                ParameterType = typeof(bool),
                Position = 15,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "IsRefrigerated",
                ParameterType = typeof(bool),
                Position = 16,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "IsBreakable",
                ParameterType = typeof(bool),
                Position = 17,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "IsRestricted",
                ParameterType = typeof(bool),
                Position = 18,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "IsFastMoving",
                ParameterType = typeof(bool),
                Position = 19,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "IsQuickCommerce",
                ParameterType = typeof(bool),
                Position = 20,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "IsShippable",
                ParameterType = typeof(bool),
                Position = 21,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "IsWasfaty",
                ParameterType = typeof(bool),
                Position = 22,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "HeroImageUrl",
                ParameterType = typeof(string),
                Position = 23,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "HeroImageFile",
                ParameterType = typeof(string),
                Position = 24,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "SecondaryImagesUrls",
                ParameterType = typeof(global::System.Collections.Generic.List<string>),
                Position = 25,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "SecondaryImagesFiles",
                ParameterType = typeof(global::System.Collections.Generic.List<string>),
                Position = 26,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "RelatedSkus",
                ParameterType = typeof(global::System.Collections.Generic.List<string>),
                Position = 27,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Generics",
                ParameterType = typeof(global::System.Collections.Generic.List<string>),
                Position = 28,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Generic",
                ParameterType = typeof(string),
                Position = 29,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "SfdaCode",
                ParameterType = typeof(string),
                Position = 30,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "HsaCode",
                ParameterType = typeof(string),
                Position = 31,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Nsku",
                ParameterType = typeof(string),
                Position = 32,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Buffer",
                ParameterType = typeof(double?),
                Position = 33,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "SitemapPriority",
                ParameterType = typeof(double?),
                Position = 34,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Hash",
                ParameterType = typeof(string),
                Position = 35,
                IsNullable = true,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Created",
                ParameterType = typeof(global::System.DateTime),
                Position = 36,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Updated",
                ParameterType = typeof(global::System.DateTime),
                Position = 37,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "OrganizationId",
                ParameterType = typeof(string),
                Position = 38,
                IsNullable = true,
                IsMemberInitializer = true,
            }
        };

        /// <summary>
        /// The JsonTypeInfo for <see cref="QueueJobStatusResponse"/>.
        /// </summary>
        public JsonTypeInfo<QueueJobStatusResponse> QueueJobStatusResponse => _QueueJobStatusResponse ??= (JsonTypeInfo<QueueJobStatusResponse>)Options.GetTypeInfo(typeof(QueueJobStatusResponse));

        /// <summary>
        /// Supplies the JsonTypeInfo for QueueJobStatusResponse when Options resolves that type
        /// through this context. The result comes either from a runtime custom converter or from
        /// the object metadata assembled below. In both cases this context is recorded as the
        /// originating resolver before the info is returned.
        /// </summary>
        private JsonTypeInfo<QueueJobStatusResponse> Create_QueueJobStatusResponse(JsonSerializerOptions options)
        {
            // When this call reports success, the jsonTypeInfo it outputs is used as-is and none
            // of the object metadata below is built. This lets a converter registered in the
            // options at run time take over the type. On failure, the out value is replaced by the
            // CreateObjectInfo result inside the block.
            if (!TryGetTypeInfoForRuntimeCustomConverter<QueueJobStatusResponse>(options, out JsonTypeInfo<QueueJobStatusResponse> jsonTypeInfo))
            {
                // ObjectCreator is null, so instances are made only through the parameterized
                // creator. That creator receives an args array ordered as
                // QueueJobStatusResponseCtorParamInit reports. It assigns each value by object
                // initializer: JobId at 0, Status 1, Type 2, Created 3, StartedAt 4, CompletedAt
                // 5, Result 6, Error 7. Result is cast to Dictionary<string, object>, so that slot
                // must hold such a dictionary or null. The property initializer closes over the
                // options passed in. The attribute provider uses reflection to find the
                // parameterless instance constructor, public or non-public, and returns it.
                // SerializeHandler supplies the writer used when serializing.
                JsonObjectInfoValues<QueueJobStatusResponse> objectInfo = new JsonObjectInfoValues<QueueJobStatusResponse>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new QueueJobStatusResponse
                    {
                        JobId = (string)args[0],
                        Status = (string)args[1],
                        Type = (string)args[2],
                        Created = (string)args[3],
                        StartedAt = (string)args[4],
                        CompletedAt = (string)args[5],
                        Result = (global::System.Collections.Generic.Dictionary<string, object>)args[6],
                        Error = (string)args[7]
                    },
                    PropertyMetadataInitializer = _ => QueueJobStatusResponsePropInit(options),
                    ConstructorParameterMetadataInitializer = QueueJobStatusResponseCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(QueueJobStatusResponse).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, global::System.Array.Empty<Type>(), null),
                    SerializeHandler = QueueJobStatusResponseSerializeHandler
                };

                // Combines the options and the objectInfo description into the JsonTypeInfo that
                // the library uses to read and write QueueJobStatusResponse. The property and
                // constructor-parameter initializers are passed as delegates, not as already-built
                // lists.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<QueueJobStatusResponse>(options, objectInfo);
                // A null NumberHandling sets no type-level rule, so the number handling configured
                // on the options and on individual properties decides how numbers are read and
                // written. This assignment happens only on the metadata path, never on the
                // converter path.
                jsonTypeInfo.NumberHandling = null;
            }

            // Runs after both branches, so the converter-supplied info and the newly created info
            // alike report this context as the resolver they came from.
            jsonTypeInfo.OriginatingResolver = this;
            // Returns the configured info. Callers reach it through Options.GetTypeInfo, and the
            // QueueJobStatusResponse property caches the result after its first lookup.
            return jsonTypeInfo;
        }
    }
}
