using ObleNia.Logging;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace ObleNia.Configuration
{
    public sealed class CalrezoConfiguration
    {
        public string BaseUrl { get; set; } = "https://api.example";
        public int TimeoutSeconds { get; set; } = 30;
        public int MaxConcurrentRequests { get; set; } = 10;
        public bool DisposeHttpClient { get; set; } = true;
        public Dictionary<string, string> DefaultHeaders { get; set; } = new();
        /// <summary>
        /// Private init lets only the presets below replace the policy object; callers adjust it in
        /// place through the builder.
        /// </summary>
        public RetryPolicy RetryPolicy { get; private init; } = new();
        public ICalrezoLogger? Logger { get; set; }
        public Action<string>? OnError { get; set; }
        public Action<HttpRequestMessage>? OnBeforeRequest { get; set; }
        public Action<HttpResponseMessage>? OnAfterResponse { get; set; }
        public Action? OnInitialized { get; set; }

        /// <summary>
        /// Gets the default configuration.
        /// </summary>
        public static CalrezoConfiguration Default => new();

        /// <summary>
        /// Gets a configuration optimized for high-throughput scenarios.
        /// </summary>
        public static CalrezoConfiguration HighThroughput => new()
        {
            MaxConcurrentRequests = 50,
            TimeoutSeconds = 60,
            RetryPolicy = new RetryPolicy
            {
                MaxRetries = 5,
                InitialDelay = TimeSpan.FromMilliseconds(100),
                BackoffMultiplier = 1.5
            }
        };

        /// <summary>
        /// Gets a configuration optimized for development scenarios.
        /// </summary>
        public static CalrezoConfiguration Development => new()
        {
            MaxConcurrentRequests = 5,
            TimeoutSeconds = 120,
            RetryPolicy = new RetryPolicy
            {
                MaxRetries = 1,
                InitialDelay = TimeSpan.FromSeconds(1)
            }
        };
    }

    /// <summary>
    /// Configures retry behavior for transient failures.
    /// </summary>
    public sealed class RetryPolicy
    {
        public int MaxRetries { get; set; } = 3;
        public TimeSpan InitialDelay { get; set; } = TimeSpan.FromMilliseconds(200);
        public double BackoffMultiplier { get; set; } = 2.0;
        public TimeSpan MaxDelay { get; set; } = TimeSpan.FromSeconds(10);
    }

    public sealed class CalrezoConfigurationBuilder
    {
        private readonly CalrezoConfiguration _configuration = new();

        /// <summary>
        /// Sets the API base URL.
        /// </summary>
        public CalrezoConfigurationBuilder WithBaseUrl(string baseUrl)
        {
            _configuration.BaseUrl = baseUrl ?? throw new ArgumentNullException(nameof(baseUrl));
            return this;
        }

        /// <summary>
        /// Sets the maximum time allowed for a request to complete.
        /// </summary>
        public CalrezoConfigurationBuilder WithTimeout(TimeSpan timeout)
        {
            // Fractions are truncated; 1.9 seconds becomes 1, and anything under a second becomes
            // 0.
            _configuration.TimeoutSeconds = (int)timeout.TotalSeconds;
            return this;
        }

        /// <summary>
        /// Sets the callback handler for errors.
        /// </summary>
        public CalrezoConfigurationBuilder OnError(Action<string> onError)
        {
            _configuration.OnError = onError ?? throw new ArgumentNullException(nameof(onError));
            return this;
        }

        /// <summary>
        /// Sets the maximum number of concurrent requests allowed.
        /// </summary>
        public CalrezoConfigurationBuilder WithMaxConcurrentRequests(int maxRequests)
        {
            // The only setting here with a range check; the timeout and retry values are accepted
            // as given.
            if (maxRequests <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxRequests), "Max concurrent requests must be greater than 0");
            _configuration.MaxConcurrentRequests = maxRequests;
            return this;
        }

        /// <summary>
        /// Configures the retry policy for failed requests.
        /// </summary>
        public CalrezoConfigurationBuilder WithRetryPolicy(Action<RetryPolicy> configureRetry)
        {
            // A null delegate is ignored and leaves the current policy unchanged.
            configureRetry?.Invoke(_configuration.RetryPolicy);
            return this;
        }

        /// <summary>
        /// Adds a custom header to all requests.
        /// </summary>
        public CalrezoConfigurationBuilder WithDefaultHeader(string name, string value)
        {
            // An existing header of the same name is replaced.
            _configuration.DefaultHeaders[name] = value;
            return this;
        }

        /// <summary>
        /// Sets up request/response logging.
        /// </summary>
        public CalrezoConfigurationBuilder WithRequestLogging(
            Action<HttpRequestMessage> onBeforeRequest,
            Action<HttpResponseMessage> onAfterResponse)
        {
            // Either delegate may be null, which clears that hook.
            _configuration.OnBeforeRequest = onBeforeRequest;
            _configuration.OnAfterResponse = onAfterResponse;
            return this;
        }

        /// <summary>
        /// Registers a handler to be called when initialization is successful.
        /// </summary>
        public CalrezoConfigurationBuilder OnInitialized(Action onInitialized)
        {
            _configuration.OnInitialized = onInitialized ?? throw new ArgumentNullException(nameof(onInitialized));
            return this;
        }

        /// <summary>
        /// Registers a handler to be called when initialization is successful.
        /// </summary>
        public CalrezoConfigurationBuilder WithInitializationCallback(Action onInitialized)
        {
            // Unlike OnInitialized, this accepts null and so can clear the callback.
            _configuration.OnInitialized = onInitialized;
            return this;
        }

        public CalrezoConfiguration Build()
        {
            // Returns the builder's own instance rather than a copy, so later builder calls still
            // change a configuration already returned.
            return _configuration;
        }
    }
}
