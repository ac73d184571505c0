/*
 * Holds the mutable data for one API call. CreateRequest builds a new HttpRequestMessage from it
 * each time, so the same data can be sent again.
 */
using System.Net.Http.Headers;

namespace ObleNia.Client;

internal sealed class RequestData
{
	internal HttpMethod Method { get; set; } = HttpMethod.Get;
	internal string Path { get; set; } = "";
	internal Dictionary<string, string> Headers { get; set; } =
		new(StringComparer.OrdinalIgnoreCase);
	internal byte[]? Content { get; set; }
	internal string? AuthorizationToken { get; set; }

	internal HttpRequestMessage CreateRequest()
	{
		var request = new HttpRequestMessage(Method, PublicApiPaths.RequestUri(Path));
		// No bearer token is added for ping or health paths, or when the token is blank.
		if (!PublicApiPaths.OmitsBearer(Path)
			&& !string.IsNullOrWhiteSpace(AuthorizationToken))
		{
			request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AuthorizationToken);
		}
		if (Content is not null)
		{
			request.Content = new ByteArrayContent(Content);
			request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json")
			{
				CharSet = "utf-8"
			};
		}

		// Caller headers are applied after the body is set, so Content-* entries replace the JSON
		// content type. They are dropped when there is no body, and Authorization is dropped for
		// ping and health.
		foreach (var header in Headers)
		{
			if (header.Key.Equals("Authorization", StringComparison.OrdinalIgnoreCase)
				&& PublicApiPaths.OmitsBearer(Path))
			{
				continue;
			}
			if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
			{
				if (request.Content is not null)
				{
					request.Content.Headers.Remove(header.Key);
					request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
				continue;
			}

			request.Headers.TryAddWithoutValidation(header.Key, header.Value);
		}

		// For a GET on the order feed, the cursor is sent in quotes as If-None-Match unless the
		// caller already set one. For example, cursor abc becomes "abc".
		var feedCursor = Method == HttpMethod.Get ? OrderFeedResponse.Cursor(Path) : null;
		if (!string.IsNullOrWhiteSpace(feedCursor)
			&& !request.Headers.Contains("If-None-Match"))
		{
			request.Headers.IfNoneMatch.Add(new EntityTagHeaderValue("\"" + feedCursor + "\""));
		}

		return request;
	}
}
