using System.Net.Http.Headers;

namespace ObleNia.Client;

/// <summary>
/// HTTP content wrapper that preserves the serialized JSON body when a request is retried.
/// </summary>
internal sealed class BufferedJsonContent : ByteArrayContent
{
	/// <summary>
	/// The array is kept because ByteArrayContent may not be readable a second time after it has
	/// been sent.
	/// </summary>
	private readonly byte[] _bytes;

	internal BufferedJsonContent(byte[] bytes)
		: base(bytes)
	{
		_bytes = bytes;
		Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = "utf-8" };
	}

	internal static Task<byte[]> ReadForRetryAsync(HttpContent content)
	{
		// Other content types fall back to reading the stream, which needs it to still be
		// readable.
		return content is BufferedJsonContent buffered ? Task.FromResult(buffered._bytes) : content.ReadAsByteArrayAsync();
	}
}
