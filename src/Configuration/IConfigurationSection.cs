namespace ObleNia.Configuration;

/// <summary>
/// ASP.NET Core-compatible configuration section interface.
/// Represents a section within a configuration, which can be used to organize settings hierarchically.
/// </summary>
public interface IConfigurationSection : IConfiguration
{
    /// <summary>
    /// Gets the key for this section.
    /// For example, the key for the section "Logging:LogLevel" is "LogLevel".
    /// </summary>
    string Key { get; }

    /// <summary>
    /// Gets the full path for this section within the configuration.
    /// For example, the path for the section "Logging:LogLevel" is "Logging:LogLevel".
    /// </summary>
    string Path { get; }

    /// <summary>
    /// Gets or sets the section value.
    /// </summary>
    string? Value { get; set; }
}
