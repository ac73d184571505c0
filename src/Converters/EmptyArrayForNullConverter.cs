/*
 * Converter factory for generic List, IList, IEnumerable and ICollection types. For each matching
 * type it uses reflection to build a CollectionConverter closed over the collection type and the
 * element type. Reading collects the array elements into a List<TElement> and casts that list to
 * the requested type. Writing always emits a JSON array, so a null collection is written as []. A
 * JSON null is still read back as null.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ObleNia.Converters
{
    public sealed class EmptyArrayForNullConverter : JsonConverterFactory
    {
        /// <summary>
        /// Arrays and non-generic collections are not generic types, so they are rejected here and
        /// keep the default handling.
        /// </summary>
        public override bool CanConvert(Type typeToConvert)
        {
            if (!typeToConvert.IsGenericType)
                return false;

            var genericType = typeToConvert.GetGenericTypeDefinition();
            return genericType == typeof(List<>) ||
                   genericType == typeof(IList<>) ||
                   genericType == typeof(IEnumerable<>) ||
                   genericType == typeof(ICollection<>);
        }

        public override JsonConverter CreateConverter(
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            var elementType = typeToConvert.GetGenericArguments()[0];
            // For example, IList<int> gives CollectionConverter<IList<int>, int>, because the
            // first generic argument is the element type for all four accepted shapes.
            return (JsonConverter)Activator.CreateInstance(
                typeof(CollectionConverter<,>).MakeGenericType(typeToConvert, elementType))!;
        }

        private sealed class CollectionConverter<TCollection, TElement> : JsonConverter<TCollection>
            where TCollection : IEnumerable<TElement>
        {
            /// <summary>
            /// Returning true makes the serializer pass null values to this converter instead of
            /// writing null itself, so the null check in Write is reached and writes [].
            /// </summary>
            public override bool HandleNull => true;

            public override TCollection? Read(
                ref Utf8JsonReader reader,
                Type typeToConvert,
                JsonSerializerOptions options)
            {
                if (reader.TokenType == JsonTokenType.Null)
                    return default; // null
                
                if (reader.TokenType != JsonTokenType.StartArray)
                    throw new JsonException("Expected a JSON array.");

                var list = new List<TElement>();

                while (reader.Read())
                {
                    if (reader.TokenType == JsonTokenType.EndArray)
                        return (TCollection)(object)list;

                    // Passing the same options lets element converters apply, including this
                    // factory for nested lists.
                    var item = JsonSerializer.Deserialize<TElement>(ref reader, options);
                    list.Add(item!);
                }

                // This line is reached only when the reader runs out of tokens before EndArray.
                throw new JsonException("The JSON array was incomplete.");
            }

            public override void Write(
                Utf8JsonWriter writer,
                TCollection value,
                JsonSerializerOptions options)
            {
                writer.WriteStartArray();

                if (value != null)
                {
                    foreach (var item in value)
                        JsonSerializer.Serialize(writer, item, options);
                }

                writer.WriteEndArray();
            }
        }
    }
}
