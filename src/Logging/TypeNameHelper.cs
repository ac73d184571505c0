using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace ObleNia.Logging;

/// <summary>
/// Helper methods for type name operations used in logging and scoping.
/// </summary>
internal static class TypeNameHelper
{
    private static readonly ConcurrentDictionary<Type, string> TypeNameCache = new();

    /// <summary>
    /// Gets a friendly name for a type suitable for logging.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string GetTypeDisplayName(Type type)
    {
        // Names are cached per Type, and the factory recurses for generic arguments:
        // Dictionary<string, List<int>> becomes "Dictionary<String, List<Int32>>".
        return TypeNameCache.GetOrAdd(type, static t =>
        {
            if (t.IsGenericType)
            {
                var genericDef = t.GetGenericTypeDefinition().Name;
                // Generic definition names carry a backtick and arity, as in "List`1"; everything
                // from the backtick on is dropped.
                var backtickIndex = genericDef.IndexOf('`');
                if (backtickIndex >= 0)
                    genericDef = genericDef[..backtickIndex];

                var genericArgs = string.Join(", ", t.GetGenericArguments().Select(GetTypeDisplayName));
                return $"{genericDef}<{genericArgs}>";
            }

            // Non-generic types use the short Name, so the namespace is never shown.
            return t.Name;
        });
    }
}
