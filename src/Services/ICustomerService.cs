using ObleNia.Models;

namespace ObleNia.Services;

/// <summary>
/// Provides customer management operations.
/// </summary>
public interface ICustomerService
{
    /// <summary>
    /// Creates a new customer.
    /// </summary>
    /// <param name="request">The customer creation request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The created customer.</returns>
    Task<Customer> CreateAsync(CustomerRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a customer by ID.
    /// </summary>
    /// <param name="customerId">The customer ID.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The customer if found.</returns>
    Task<Customer?> GetByIdAsync(string customerId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an existing customer.
    /// </summary>
    /// <param name="customerId">The customer ID.</param>
    /// <param name="request">The customer update request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The updated customer.</returns>
    Task<Customer> UpdateAsync(string customerId, CustomerRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes a customer.
    /// </summary>
    /// <param name="customerId">The customer ID.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>An asynchronous task.</returns>
    Task DeleteAsync(string customerId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a list of customers with filtering.
    /// </summary>
    /// <param name="request">The list request with filtering parameters.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A list response containing customers.</returns>
    Task<CustomerListResponse> ListAsync(CustomerListRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Enumerates all customers with filtering.
    /// </summary>
    /// <param name="request">The list request with filtering parameters.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>An async enumerable of customers.</returns>
    IAsyncEnumerable<Customer> ListAllAsync(CustomerListRequest? request = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// Looks up a customer by email.
    /// </summary>
    /// <param name="email">The email address.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The customer if found.</returns>
    Task<Customer?> LookupByEmailAsync(string email, CancellationToken cancellationToken = default);

    /// <summary>
    /// Looks up a customer by phone number.
    /// </summary>
    /// <param name="phone">The phone number.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The customer if found.</returns>
    Task<Customer?> LookupByPhoneAsync(string phone, CancellationToken cancellationToken = default);

    /// <summary>
    /// Searches for customers by name, phone, email, or customer number.
    /// </summary>
    /// <param name="request">The search request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A list response containing matching customers.</returns>
    Task<CustomerListResponse> SearchAsync(CustomerSearchRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all addresses for a customer.
    /// </summary>
    /// <param name="customerId">The customer ID.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A collection of addresses.</returns>
    Task<IReadOnlyList<CustomerAddress>> GetAddressesAsync(string customerId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a new address for a customer.
    /// </summary>
    /// <param name="customerId">The customer ID.</param>
    /// <param name="request">The address creation request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The created address.</returns>
    Task<CustomerAddress> CreateAddressAsync(string customerId, AddressRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an existing customer address.
    /// </summary>
    /// <param name="customerId">The customer ID.</param>
    /// <param name="addressId">The address ID.</param>
    /// <param name="request">The address update request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The updated address.</returns>
    Task<CustomerAddress> UpdateAddressAsync(string customerId, string addressId, AddressRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes a customer address.
    /// </summary>
    /// <param name="customerId">The customer ID.</param>
    /// <param name="addressId">The address ID.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>An asynchronous task.</returns>
    Task DeleteAddressAsync(string customerId, string addressId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a list of customer groups.
    /// </summary>
    /// <param name="page">The page number (default: 1).</param>
    /// <param name="limit">The page size (default: 50).</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A list of customer groups.</returns>
    Task<CustomerGroupListResponse> GetGroupsAsync(int page = 1, int limit = 50, CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a new customer group.
    /// </summary>
    /// <param name="request">The customer group creation request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The created customer group.</returns>
    Task<CustomerGroup> CreateGroupAsync(CustomerGroupRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an existing customer group.
    /// </summary>
    /// <param name="groupId">The customer group ID.</param>
    /// <param name="request">The customer group update request.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>The updated customer group.</returns>
    Task<CustomerGroup> UpdateGroupAsync(string groupId, CustomerGroupRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes a customer group.
    /// </summary>
    /// <param name="groupId">The customer group ID.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>An asynchronous task.</returns>
    Task DeleteGroupAsync(string groupId, CancellationToken cancellationToken = default);
}
