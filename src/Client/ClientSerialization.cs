/*
 * Builds one shared, read-only JsonSerializerOptions for request bodies and response models. It
 * writes snake_case property names and omits nulls when writing, and it reads property names
 * case-insensitively and accepts numbers sent as strings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using ObleNia.Converters;
using ObleNia.Serialization;

namespace ObleNia.Client;

/// <summary>JSON options for SDK requests and response models.</summary>
internal static class ClientSerialization
{
	private static JsonSerializerOptions CreateOptions()
	{
		var options = new JsonSerializerOptions
		{
			PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
			DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
			PropertyNameCaseInsensitive = true,
			NumberHandling = JsonNumberHandling.AllowReadingFromString
		};
		// The generated context is asked first, and the reflection resolver handles any type the
		// context does not describe.
		options.TypeInfoResolver = JsonTypeInfoResolver.Combine(
			CalrezoJsonContext.Default,
			new DefaultJsonTypeInfoResolver());
		options.Converters.Add(new JsonStringEnumConverter(JsonNamingPolicy.SnakeCaseLower));
		options.Converters.Add(new CalrezoDateTimeConverter());
		options.Converters.Add(new CalrezoDateTimeNullableConverter());
		options.Converters.Add(new EmptyArrayForNullConverter());
		// Freezing the options lets one instance be shared, and any later attempt to change them
		// throws.
		options.MakeReadOnly();
		return options;
	}

	internal static readonly JsonSerializerOptions Options = CreateOptions();
}
