using System.Runtime.CompilerServices;

namespace ObleNia.Configuration;

/// <summary>
/// Simple in-memory configuration implementation.
/// </summary>
public sealed class InMemoryConfiguration : IConfiguration
{
    /// <summary>
    /// Flat store of colon-joined paths such as "Api:Timeout"; it is shared by reference with every
    /// section built from it.
    /// </summary>
    private readonly Dictionary<string, string> _data;
    private readonly string _path;

    /// <summary>
    /// Initializes a new instance of the InMemoryConfiguration class.
    /// </summary>
    public InMemoryConfiguration() : this(new Dictionary<string, string>(), string.Empty)
    {
    }

    private InMemoryConfiguration(Dictionary<string, string> data, string path)
    {
        _data = data;
        _path = path;
    }

    /// <summary>
    /// Gets a configuration value by key.
    /// </summary>
    /// <param name="key">The configuration key.</param>
    /// <returns>The configuration value, or null if not found.</returns>
    public string? this[string key]
    {
        get 
        {
            // At the root the path is empty, so keys are used unprefixed.
            var fullKey = string.IsNullOrEmpty(_path) ? key : $"{_path}:{key}";
            return _data.GetValueOrDefault(fullKey);
        }
    }

    /// <summary>
    /// Gets a configuration section by key.
    /// </summary>
    /// <param name="key">The section key.</param>
    /// <returns>The configuration section.</returns>
    public IConfigurationSection GetSection(string key)
    {
        var fullKey = string.IsNullOrEmpty(_path) ? key : $"{_path}:{key}";
        // Section keys are not checked against the data; a missing key still returns a section,
        // whose Value is null.
        return new InMemoryConfigurationSection(_data, key, fullKey);
    }

    /// <summary>
    /// Gets all child sections.
    /// </summary>
    /// <returns>The child sections.</returns>
    public IEnumerable<IConfigurationSection> GetChildren()
    {
        // Example: with keys "A:B" and "A:C:D" at the root, the children are a single section "A".
        var prefix = string.IsNullOrEmpty(_path) ? string.Empty : $"{_path}:";
        var prefixLength = prefix.Length;
        var keys = new HashSet<string>();

        foreach (var kvp in _data)
        {
            // The prefix match ignores case, but the dictionary uses its default comparer, so
            // lookups through a returned section are case-sensitive.
            if (kvp.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                var remainingKey = kvp.Key.Substring(prefixLength);
                var indexOfDelimiter = remainingKey.IndexOf(':');
                var key = indexOfDelimiter < 0 ? remainingKey : remainingKey.Substring(0, indexOfDelimiter);

                // Drops duplicates and empty segments such as the one left by a key beginning with
                // a colon.
                if (!string.IsNullOrEmpty(key) && keys.Add(key))
                {
                    yield return GetSection(key);
                }
            }
        }
    }

    /// <summary>
    /// Adds an in-memory value to the configuration.
    /// </summary>
    public void AddInMemory(string key, string value)
    {
        // Overwrites any existing value for the same key.
        _data[key] = value;
    }
}

/// <summary>
/// In-memory implementation of IConfigurationSection.
/// </summary>
internal sealed class InMemoryConfigurationSection : IConfigurationSection
{
    /// <summary>
    /// The same dictionary as the root, so writes through Value are seen by every configuration and
    /// section sharing it.
    /// </summary>
    private readonly Dictionary<string, string> _data;

    /// <summary>
    /// Initializes a new instance of the InMemoryConfigurationSection class.
    /// </summary>
    /// <param name="data">The configuration data.</param>
    /// <param name="key">The section key.</param>
    /// <param name="path">The section path.</param>
    public InMemoryConfigurationSection(Dictionary<string, string> data, string key, string path)
    {
        _data = data;
        Key = key;
        Path = path;
    }

    /// <summary>
    /// Gets the section key.
    /// </summary>
    public string Key { get; }

    /// <summary>
    /// Gets the section path.
    /// </summary>
    public string Path { get; }

    /// <summary>
    /// Gets or sets the section value.
    /// </summary>
    public string? Value
    {
        get => _data.GetValueOrDefault(Path);
        set
        {
            // Setting null removes the key, so the section disappears from the parent's children
            // as well.
            if (value == null)
            {
                _data.Remove(Path);
            }
            else
            {
                _data[Path] = value;
            }
        }
    }

    /// <summary>
    /// Gets the value of a nested configuration section by key.
    /// </summary>
    /// <param name="key">The section key.</param>
    /// <returns>The nested configuration value.</returns>
    public string? this[string key]
    {
        get { return GetSection(key).Value; }
    }

    /// <summary>
    /// Gets a nested configuration section by path.
    /// </summary>
    /// <param name="key">The section path.</param>
    /// <returns>The nested configuration section.</returns>
    public IConfigurationSection GetSection(string key)
    {
        // Always prefixed with this section's path; example: in section "Api", key "Retry" becomes
        // "Api:Retry".
        var fullKey = $"{Path}:{key}";
        return new InMemoryConfigurationSection(_data, key, fullKey);
    }

    /// <summary>
    /// Gets all child sections.
    /// </summary>
    /// <returns>The child sections.</returns>
    public IEnumerable<IConfigurationSection> GetChildren()
    {
        var prefix = $"{Path}:";
        var prefixLength = prefix.Length;
        var keys = new HashSet<string>();

        // Same rules as the root version: first path segment after the prefix, without empties or
        // duplicates.
        foreach (var childKey in _data
            .Where(kvp => kvp.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            .Select(kvp => kvp.Key.Substring(prefixLength))
            .Select(remainingKey => new
            {
                remainingKey,
                indexOfDelimiter = remainingKey.IndexOf(':')
            })
            .Select(a => a.indexOfDelimiter < 0 ? a.remainingKey : a.remainingKey.Substring(0, a.indexOfDelimiter))
            .Where(key => !string.IsNullOrEmpty(key) && keys.Add(key)))
        {
            yield return GetSection(childKey);
        }
    }
}
