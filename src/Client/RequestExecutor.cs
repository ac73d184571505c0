using System.Net;
using ObleNia.Configuration;
using ObleNia.Logging;

namespace ObleNia.Client;

/// <summary>
/// Sends HTTP requests built from request data and retries replay-safe methods
/// (GET/HEAD/OPTIONS/PUT/DELETE) on transient failures with exponential backoff.
/// </summary>
internal sealed class RequestExecutor
{
	private readonly HttpClient _httpClient;
	private readonly CalrezoConfiguration _configuration;
	private readonly ICalrezoLogger? _logger;

	internal RequestExecutor(HttpClient httpClient, CalrezoConfiguration configuration, ICalrezoLogger? logger)
	{
		_httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
		_configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
		_logger = logger;
	}

	/// <summary>
	/// Sends the request, retrying on transport failures, timeouts, 408, 429 and 5xx responses.
	/// A fresh request message is built per attempt because an HttpRequestMessage cannot be
	/// resent once it has been dispatched. A server Retry-After value takes precedence over the backoff delay.
	/// </summary>
	internal async Task<HttpResponseMessage> ExecuteWithRetryAsync(
		RequestData data,
		CancellationToken cancellationToken)
	{
		var policy = _configuration.RetryPolicy;
		// POST and PATCH are sent exactly once, since repeating them could apply the change twice.
		var maxRetries = CanReplay(data.Method) ? policy.MaxRetries : 0;
		var delay = policy.InitialDelay;
		for (var attempt = 0; ; attempt++)
		{
			TimeSpan? retryAfter = null;
			try
			{
				var response = await ExecuteAsync(data, cancellationToken).ConfigureAwait(false);
				// The last attempt returns even a retryable status, so the caller sees the final
				// response rather than an exception.
				if (attempt >= maxRetries || !ShouldRetry(response))
				{
					return response;
				}

				retryAfter = response.Headers.RetryAfter?.Delta;
				// An HTTP-date Retry-After overrides a delta; a date in the past gives a negative
				// wait, which falls back to the backoff.
				if (response.Headers.RetryAfter?.Date is { } httpDate)
				{
					retryAfter = httpDate - DateTimeOffset.UtcNow;
				}
				// The discarded response is disposed so that its connection is released before the
				// next try.
				response.Dispose();
			}
			catch (HttpRequestException) when (attempt < maxRetries)
			{
				// Transport failure; fall through to backoff and retry.
			}
			catch (TaskCanceledException) when (!cancellationToken.IsCancellationRequested && attempt < maxRetries)
			{
				// HttpClient timeout; fall through to backoff and retry rather than surfacing a premature timeout.
			}

			_logger?.LogWarning("Retrying HTTP request after attempt {0}", attempt + 1);
			var wait = retryAfter is { } serverRetryAfter && serverRetryAfter > TimeSpan.Zero
				? serverRetryAfter
				: delay;
			await Task.Delay(wait, cancellationToken).ConfigureAwait(false);
			// For example, with 1s initial, multiplier 2 and a 10s max, the waits are 1, 2, 4, 8,
			// 10, 10 seconds. The backoff grows even when the server's Retry-After was used.
			delay = TimeSpan.FromMilliseconds(
				Math.Min(delay.TotalMilliseconds * policy.BackoffMultiplier, policy.MaxDelay.TotalMilliseconds));
		}
	}

	/// <summary>
	/// Sends one HTTP request, invoking the configured before-request and after-response hooks.
	/// </summary>
	internal async Task<HttpResponseMessage> ExecuteAsync(
		RequestData data,
		CancellationToken cancellationToken)
	{
		// The request message is disposed after sending; the response is still returned to the
		// caller.
		using var request = data.CreateRequest();
		_configuration.OnBeforeRequest?.Invoke(request);
		var response = await _httpClient
			.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken)
			.ConfigureAwait(false);
		try
		{
			// If the hook throws, the response is disposed so it does not hold onto the
			// connection.
			_configuration.OnAfterResponse?.Invoke(response);
			return response;
		}
		catch
		{
			response.Dispose();
			throw;
		}
	}

	private static bool CanReplay(HttpMethod method) =>
		method == HttpMethod.Get || method == HttpMethod.Head || method == HttpMethod.Options ||
		method == HttpMethod.Put || method == HttpMethod.Delete;

	private static bool ShouldRetry(HttpResponseMessage response) =>
		(int)response.StatusCode is >= 500 and <= 599 ||
		response.StatusCode == HttpStatusCode.TooManyRequests ||
		response.StatusCode == HttpStatusCode.RequestTimeout;
}
