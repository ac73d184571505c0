/*
 * Immutable record of one registration: the service type, its lifetime and one source for the
 * object, which is an implementation type, a factory or a fixed instance. Each constructor checks
 * its required arguments for null and leaves the other sources unset. The provider tries the
 * instance first, then the factory, then the type. Equality compares only service type,
 * implementation type and lifetime, so two factory registrations with the same service and
 * lifetime are equal whatever their delegates.
 */
using System.Runtime.CompilerServices;

namespace ObleNia.DependencyInjection
{
    public readonly struct ServiceDescriptor : IEquatable<ServiceDescriptor>
    {
        public Type ServiceType { get; }
        public Type? ImplementationType { get; }
        public Func<IServiceProvider, object>? ImplementationFactory { get; }
        public object? ImplementationInstance { get; }
        public ServiceLifetime Lifetime { get; }

        public ServiceDescriptor(
            Type serviceType,
            Type implementationType,
            ServiceLifetime lifetime)
        {
            ServiceType = serviceType ?? throw new ArgumentNullException(nameof(serviceType));
            ImplementationType = implementationType ?? throw new ArgumentNullException(nameof(implementationType));
            ImplementationFactory = null;
            ImplementationInstance = null;
            Lifetime = lifetime;
        }

        public ServiceDescriptor(
            Type serviceType,
            Func<IServiceProvider, object> implementationFactory,
            ServiceLifetime lifetime)
        {
            ServiceType = serviceType ?? throw new ArgumentNullException(nameof(serviceType));
            ImplementationType = null;
            ImplementationFactory = implementationFactory ?? throw new ArgumentNullException(nameof(implementationFactory));
            ImplementationInstance = null;
            Lifetime = lifetime;
        }

        public ServiceDescriptor(
            Type serviceType,
            object implementationInstance)
        {
            ServiceType = serviceType ?? throw new ArgumentNullException(nameof(serviceType));
            // The implementation type is taken from the instance's runtime type. An instance
            // descriptor therefore equals a type-based singleton descriptor for the same concrete
            // type.
            ImplementationType = implementationInstance?.GetType();
            ImplementationFactory = null;
            ImplementationInstance = implementationInstance ?? throw new ArgumentNullException(nameof(implementationInstance));
            // Instance registrations always have the Singleton lifetime.
            Lifetime = ServiceLifetime.Singleton;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(ServiceDescriptor other)
        {
            // For example, two instance registrations of the same class that hold different
            // objects compare equal, because the instance itself is not compared.
            return ServiceType == other.ServiceType &&
                   ImplementationType == other.ImplementationType &&
                   Lifetime == other.Lifetime;
        }

        public override bool Equals(object? obj)
        {
            return obj is ServiceDescriptor other && Equals(other);
        }

        public override int GetHashCode()
        {
            // The hash combines the same three fields that Equals compares, so equal descriptors
            // always have equal hashes.
            return HashCode.Combine(ServiceType, ImplementationType, Lifetime);
        }

        public static bool operator ==(ServiceDescriptor left, ServiceDescriptor right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ServiceDescriptor left, ServiceDescriptor right)
        {
            return !(left == right);
        }
    }
}
