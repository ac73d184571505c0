namespace ObleNia.DependencyInjection;

/// <summary>
/// Defines the lifetime of a service registered in the DI container.
/// </summary>
/// <remarks>
/// This matches ASP.NET Core's ServiceLifetime enum for familiarity and compatibility.
/// </remarks>
public enum ServiceLifetime : byte
{
    /// <summary>
    /// Specifies that a single instance will be created and shared throughout the application's lifetime.
    /// </summary>
    /// <remarks>
    /// Singletons are created lazily (on first request) and the same instance is returned for all subsequent requests.
    /// This is suitable for stateless services or services that maintain shared state.
    /// </remarks>
    Singleton = 0,

    /// <summary>
    /// Specifies that a single instance will be created for each scope.
    /// </summary>
    Scoped = 1,

    /// <summary>
    /// Specifies that a new instance will be created for each request.
    /// </summary>
    /// <remarks>
    /// Transient services are created on every resolution. This is suitable for lightweight,
    /// stateless services where a new instance can be created cheaply.
    /// </remarks>
    Transient = 2,
}
