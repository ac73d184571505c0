namespace ObleNia.DependencyInjection;

/// <summary>
/// The list of service registrations that a provider is built from.
/// </summary>
public interface IServiceCollection : IList<ServiceDescriptor>
{
}
