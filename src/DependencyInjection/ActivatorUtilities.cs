/*
 * Creates an instance of a concrete type by calling its public constructor with the most
 * parameters. Each argument is filled from the service provider.
 */
using System.Runtime.CompilerServices;

namespace ObleNia.DependencyInjection;

/// <summary>
/// Utility methods for creating instances and resolving dependencies.
/// </summary>
internal static class ActivatorUtilities
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static object CreateInstance(IServiceProvider provider, Type instanceType)
    {
        // GetConstructors returns only public instance constructors, so a type that has only
        // non-public constructors throws here.
        var constructors = instanceType.GetConstructors();
        if (constructors.Length == 0)
        {
            throw new InvalidOperationException($"No public constructors found for {instanceType}");
        }

        // Find constructor with most parameters
        var constructor = constructors
            .OrderByDescending(c => c.GetParameters().Length)
            .First();

        var parameters = constructor.GetParameters();
        var arguments = new object?[parameters.Length];

        for (int i = 0; i < parameters.Length; i++)
        {
            // When the provider returns null, the parameter's default value is used if it has one;
            // otherwise null is passed.
            arguments[i] = provider.GetService(parameters[i].ParameterType)
                ?? (parameters[i].HasDefaultValue ? parameters[i].DefaultValue : null);
        }

        return constructor.Invoke(arguments);
    }
}
