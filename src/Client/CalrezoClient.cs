using System.Collections.Concurrent;
using ObleNia.Configuration;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
///     Main entry point for the Calrezo .NET SDK. Provides production-ready, fluent API access to Calrezo services with comprehensive resilience, context
///     propagation, and configuration options.
/// </summary>
/// <remarks>
///     <para>
///         Use <see cref="CreateClientAsync(System.Action{CalrezoConfigurationBuilder}, string, System.Action{ErrorHandler}, ICalrezoLogger{CalrezoClient}, CancellationToken)" /> to create an
///         instance.
///     </para>
///     <para>Context data can be propagated across all operations using <see cref="WithContext(string, object)" />.</para>
///     <para>Error handling and retry policies can be configured using <see cref="WithErrorHandling(Action{ErrorHandler})" />.</para>
/// </remarks>
public sealed class CalrezoClient : IAsyncDisposable
{
    /// <summary>
    /// Owned by this wrapper: DisposeAsync disposes it, so a client passed to From or the
    /// constructor is disposed with this wrapper.
    /// </summary>
    private readonly BaseCalrezoClient _client;
    /// <summary>
    /// Concurrent so WithContext may be called from several threads; keys are case-sensitive and a
    /// repeated key overwrites the earlier value.
    /// </summary>
    private readonly ConcurrentDictionary<string, object> _contextData;
    private readonly ErrorHandler _errorHandler;
    private readonly ICalrezoLogger<CalrezoClient>? _logger;
    private bool _disposed;

    /// <summary>
    ///     Creates a new instance of <see cref="CalrezoClient" />
    /// </summary>
    /// <param name="client"></param>
    /// <param name="logger"></param>
    public CalrezoClient(BaseCalrezoClient client, ICalrezoLogger<CalrezoClient>? logger = null)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
        // One handler per wrapper, shared by every builder it hands out, so later
        // WithErrorHandling changes reach builders created before them.
        _errorHandler = new ErrorHandler(logger);
        _logger = logger;
        _contextData = [];
    }

    /// <summary>
    ///     Disposes the CalrezoClient and its underlying resources.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        // Makes disposal idempotent: a second call returns without disposing the underlying client
        // again.
        if (_disposed) return;

        // The flag is set only after the underlying client disposes; if that throws, _disposed
        // stays false and a later call will try again.
        await _client.DisposeAsync().ConfigureAwait(false);
        _contextData.Clear();
        _disposed = true;
    }

    /// <summary>
    ///     Creates a new instance of CalrezoClient using a pre-configured configuration and optional dependencies.
    /// </summary>
    /// <param name="configuration">A CalrezoConfiguration instance with API settings</param>
    /// <param name="httpClient">Optional custom HttpClient instance</param>
    /// <param name="logger">Optional logger for operational visibility</param>
    /// <returns>A configured CalrezoClient instance</returns>
    public static CalrezoClient Create(
        CalrezoConfiguration configuration,
        HttpClient? httpClient = null,
        ICalrezoLogger<CalrezoClient>? logger = null)
    {
        // A null httpClient is passed through as is; no authentication happens here, unlike
        // CreateClientAsync.
        return new CalrezoClient(new BaseCalrezoClient(configuration, httpClient), logger);
    }

    /// <summary>
    ///     Creates a new authenticated CalrezoClient instance with configuration.
    ///     This is the recommended entry point for new client instances.
    /// </summary>
    /// <param name="configureClient"></param>
    /// <param name="jwtToken">JWT token for authentication (eyJ...)</param>
    /// <param name="configureErrorHandling">Optional: Configure error handling and retry policies</param>
    /// <param name="logger">Optional: Configure logger for operational visibility</param>
    /// <param name="cancellationToken">Cancellation token for async operation</param>
    /// <returns>Configured and authenticated CalrezoClient instance</returns>
    /// <exception cref="ArgumentException">Thrown when configuration or token is invalid</exception>
    /// <exception cref="CalrezoApiException">Thrown when authentication fails</exception>
    public static async Task<CalrezoClient> CreateClientAsync(
        Action<CalrezoConfigurationBuilder> configureClient,
        string jwtToken,
        Action<ErrorHandler>? configureErrorHandling = null,
        ICalrezoLogger<CalrezoClient>? logger = null,
        CancellationToken cancellationToken = default)
    {
        logger?.LogDebug("Creating CalrezoClient Configuration");
        var builder = new CalrezoConfigurationBuilder();
        // The builder callback runs before anything is created, so an exception from it or from
        // Build leaves nothing to dispose.
        configureClient(builder);
        var configuration = builder.Build();
        logger?.LogDebug("CalrezoClient Configuration created");

        // Create base client
        var baseClient = new BaseCalrezoClient(configuration, null);
        logger?.LogInformation("Initializing CalrezoClient with JWT token");
        // If authentication fails, the exception propagates and baseClient is not wrapped or
        // disposed here.
        await baseClient.InitializeAsync(jwtToken, cancellationToken);
        logger?.LogInformation("CalrezoClient Initialized");

        // Wrap with fluent client
        var client = new CalrezoClient(baseClient, logger);

        // Configure custom error handling and retry policies
        if (configureErrorHandling != null)
            client.WithErrorHandling(configureErrorHandling);

        return client;
    }

    /// <summary>
    ///     Create a CalrezoClient from existing BaseCalrezoClient
    ///     Useful for migration or when you need direct access to underlying client
    /// </summary>
    public static CalrezoClient From(BaseCalrezoClient baseClient, ICalrezoLogger<CalrezoClient>? logger = null)
    {
        return new CalrezoClient(baseClient, logger);
    }

    /// <summary>
    ///     Sets or refreshes the JWT authentication token.
    /// </summary>
    /// <param name="jwtToken">JWT token (eyJ...)</param>
    /// <param name="cancellationToken">Cancellation token for async operation</param>
    /// <exception cref="ArgumentNullException">Thrown when token is null or empty</exception>
    /// <exception cref="CalrezoApiException">Thrown when authentication fails</exception>
    public async Task<CalrezoClient> WithAuthenticationAsync(string jwtToken, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        // Calls the same initialization as CreateClientAsync, so it serves for first sign-in on a
        // client from Create or From as well as for a refresh.
        await _client.InitializeAsync(jwtToken, cancellationToken).ConfigureAwait(false);

        return this;
    }

    /// <summary>
    ///     Configure error handling and retry policies for all operations.
    /// </summary>
    /// <param name="configure">Configuration action for error handling</param>
    public CalrezoClient WithErrorHandling(Action<ErrorHandler> configure)
    {
        ThrowIfDisposed();

        _ = configure ?? throw new ArgumentNullException(nameof(configure));

        // The callback mutates the shared handler first; the retry policy is then copied onto the
        // underlying client so its requests follow the new settings too.
        configure(_errorHandler);
        _errorHandler.ApplyRetryPolicy(_client.RequestRetryPolicy);

        return this;
    }

    /// <summary>
    ///     Add contextual information that will be propagated to all operations.
    /// </summary>
    public CalrezoClient WithContext(string key, object value)
    {
        ThrowIfDisposed();

        // Values are stored only; nothing in this file reads them back except GetContext.
        _contextData[key] = value;

        return this;
    }

    /// <summary>
    ///     Access product operations through a fluent builder interface.
    /// </summary>
    public ProductBuilder Products()
    {
        ThrowIfDisposed();

        return new ProductBuilder(_client.Products, _errorHandler, _logger);
    }

    /// <summary>
    ///     Access customer operations through a fluent builder interface.
    /// </summary>
    public CustomerBuilder Customers()
    {
        ThrowIfDisposed();
        return new CustomerBuilder(_client.Customers, _errorHandler, _logger);
    }

    /// <summary>
    ///     Access branch operations through a fluent builder interface.
    /// </summary>
    public BranchBuilder Branches()
    {
        ThrowIfDisposed();
        // The fourth argument is passed as null here; the other builders take only three.
        return new BranchBuilder(_client.Branches, _errorHandler, _logger, null);
    }

    /// <summary>
    ///     Access SKU operations through a fluent builder interface.
    /// </summary>
    public SkuBuilder Skus()
    {
        ThrowIfDisposed();

        return new SkuBuilder(_client.SkUs, _errorHandler, _logger);
    }

    /// <summary>
    ///     Access order operations through direct service methods.
    /// </summary>
    public IOrderService Orders()
    {
        ThrowIfDisposed();
        // Orders and Auth are returned directly, so calls through them bypass the shared error
        // handler.
        return _client.Orders;
    }

    /// <summary>
    ///     Access authentication operations through direct service methods.
    /// </summary>
    public IAuthService Auth()
    {
        ThrowIfDisposed();
        return _client.Auth;
    }

    /// <summary>
    ///     Perform batch operations across multiple entities using a fluent builder interface.
    /// </summary>
    public BatchOperationBuilder Batch()
    {
        ThrowIfDisposed();

        return new BatchOperationBuilder(_client, _errorHandler, _logger);
    }

    /// <summary>
    ///     Quick setup for common entities with error handling.
    /// </summary>
    public QuickSetupBuilder QuickSetup()
    {
        ThrowIfDisposed();
        return new QuickSetupBuilder(_client, _errorHandler, _logger);
    }

    /// <summary>
    ///     Get the underlying BaseCalrezoClient instance for direct access to all operations.
    ///     Useful for migration scenarios or when you need full API access.
    /// </summary>
    public BaseCalrezoClient GetUnderlyingClient()
    {
        ThrowIfDisposed();
        return _client;
    }

    /// <summary>
    ///     Gets the current context data (read-only).
    /// </summary>
    public IReadOnlyDictionary<string, object> GetContext()
    {
        // No disposal check here, unlike the other members; after DisposeAsync this returns the
        // cleared, empty dictionary.
        return _contextData;
    }

    private void ThrowIfDisposed()
    {
        // Every public entry point except GetContext and DisposeAsync goes through this check.
        if (_disposed) throw new ObjectDisposedException(nameof(CalrezoClient));
    }
}
