/*
 * Recognises order-change feed requests by path and turns a 304 Not Modified reply into a
 * JsonElement holding an empty feed page that keeps the request's cursor.
 */
using System.Net;
using System.Text.Json;

namespace ObleNia.Client;

/// <summary>
/// Turns a 304 Not Modified order-feed response into an empty page that keeps the request cursor.
/// </summary>
internal static class OrderFeedResponse
{
	internal static string? Cursor(string path)
	{
		// A path with no query string yields null, so a bare feed path has no cursor.
		var queryIndex = path.IndexOf('?');
		if (queryIndex < 0
			|| path[..queryIndex] != PublicApiPaths.OrderChangesPath)
		{
			return null;
		}

		return System.Web.HttpUtility.ParseQueryString(path[(queryIndex + 1)..])["cursor"];
	}

	internal static bool TryNotModified<T>(
		HttpResponseMessage response,
		string path,
		out T? value)
	{
		value = default;
		if (response.StatusCode != HttpStatusCode.NotModified
			|| path.Split('?', 2)[0] is not PublicApiPaths.OrderChangesPath)
		{
			return false;
		}

		// Only JsonElement targets get the page, and other T return false. For example,
		// "/api/v1/orders/changes?cursor=abc" with 304 gives
		// {"cursor":"abc","orders":[],"has_more":false,"limit":1000,"pruned":false}.
		if (typeof(T) == typeof(JsonElement))
		{
			var cursor = Cursor(path) ?? "";
			var element = JsonSerializer.SerializeToElement(
				new
				{
					cursor,
					orders = Array.Empty<object>(),
					has_more = false,
					limit = 1000,
					pruned = false
				});
			value = (T)(object)element;
			return true;
		}

		return false;
	}
}
