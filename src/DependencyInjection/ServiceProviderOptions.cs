namespace ObleNia.DependencyInjection;

/// <summary>
/// Configuration options for the service provider.
/// </summary>
public sealed class ServiceProviderOptions
{
    /// <summary>
    /// Gets the default options instance.
    /// </summary>
    public static ServiceProviderOptions Default { get; } = new();

    /// <summary>
    /// Gets or sets a value indicating whether scope validation is enabled.
    /// </summary>
    public bool ValidateScopes { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether validation is performed on build.
    /// </summary>
    public bool ValidateOnBuild { get; set; }
}
