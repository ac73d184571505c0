using System.Collections.Generic;
using ObleNia.Configuration;

namespace ObleNia.Configuration;

/// <summary>
/// ASP.NET Core-compatible configuration interface.
/// Supports getting configuration values and navigating sections.
/// </summary>
public interface IConfiguration
{
    /// <summary>
    /// Gets a configuration value by key.
    /// </summary>
    /// <param name="key">The configuration key.</param>
    /// <returns>The configuration value, or null if not found.</returns>
    string? this[string key] { get; }

    /// <summary>
    /// Gets the configuration section for the specified key.
    /// </summary>
    /// <param name="key">The section key.</param>
    /// <returns>The configuration section.</returns>
    IConfigurationSection GetSection(string key);

    /// <summary>
    /// Gets all child sections.
    /// </summary>
    /// <returns>An enumerable of child configuration sections.</returns>
    IEnumerable<IConfigurationSection> GetChildren();
}
