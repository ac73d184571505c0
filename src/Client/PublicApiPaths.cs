/*
 * Holds the public API path constants, turns request paths into URIs, and decides which endpoints
 * go out without a bearer token.
 */
namespace ObleNia.Client;

/// <summary>
/// Path rules for the public API.
/// </summary>
internal static class PublicApiPaths
{
	internal const string OrderChangesPath = "/api/v1/orders/changes";
	private const string PingPath = "/api/v1/ping";
	private const string HealthPath = "/api/v1/health";

	/// <summary>
	/// Paths starting with "/" are forced to be relative so that they resolve against the
	/// HttpClient base address.
	/// </summary>
	internal static Uri RequestUri(string path) =>
		path.StartsWith("/", StringComparison.Ordinal)
			? new Uri(path, UriKind.Relative)
			: new Uri(path, UriKind.RelativeOrAbsolute);

	internal static bool OmitsBearer(string? path)
	{
		if (path is null || string.IsNullOrWhiteSpace(path))
		{
			return false;
		}

		if (Uri.TryCreate(path, UriKind.Absolute, out var absolute)
			&& (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
		{
			path = absolute.AbsolutePath;
		}

		var queryIndex = path.IndexOf('?');
		if (queryIndex >= 0)
		{
			path = path[..queryIndex];
		}

		return path is PingPath or HealthPath;
	}
}
