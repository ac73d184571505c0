/*
 * Wraps a REST API for customers, their addresses and customer groups behind async methods. Each
 * method checks its arguments locally, opens a tracing activity, builds an HTTP request through
 * the shared client and hands it to the client's ExecuteRequestAsync for sending and
 * deserialization. Path segments are escaped with Uri.EscapeDataString and query strings are built
 * with HttpUtility collections, so callers pass raw values. Customer create, update and delete
 * share one per-instance semaphore that caps how many of them run at once; reads, searches,
 * address and group calls do not take it. ListAllAsync builds on ListAsync to stream every page,
 * and the two lookup methods turn a 404 into null.
 */
using System.Diagnostics;
using System.Net;
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;

namespace ObleNia.Services;

/// <summary>
/// Service implementation for managing Calrezo Customers and Customer Groups.
/// </summary>
internal sealed class CustomerService : ICustomerService
{
    /// <summary>
    /// Source for the activity each public method starts. StartActivity returns null when nothing
    /// listens, which is why every tag call below uses ?.
    /// </summary>
    private readonly ActivitySource _activitySource;
    private readonly BaseCalrezoClient _client;
    /// <summary>
    /// Optional; every log call goes through ?. so a null logger just skips logging.
    /// </summary>
    private readonly ICalrezoLogger<CustomerService>? _logger;
    /// <summary>
    /// Per-instance gate with MaxConcurrentOperations slots, taken only by customer create, update
    /// and delete; two CustomerService instances each allow their own 100.
    /// </summary>
    private readonly SemaphoreSlim _operationSemaphore;
    /// <summary>
    /// Also used by ListAllAsync as its pause length in milliseconds.
    /// </summary>
    private const int MaxConcurrentOperations = 100;

    // Valid status values for customer validation
    internal static readonly string[] sourceArray = ["active", "inactive", "pending", "banned"];

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomerService"/> class.
    /// </summary>
    /// <param name="client">The Calrezo API client.</param>
    /// <param name="logger">Optional logger for diagnostic information.</param>
    public CustomerService(BaseCalrezoClient client, ICalrezoLogger<CustomerService>? logger = null)
    {
        _logger = logger;
        // A tracing listener must subscribe to this source name for these activities to be
        // recorded.
        _activitySource = new ActivitySource("CustomerService");
        _client = client ?? throw new ArgumentNullException(nameof(client));
        // Initial and maximum count are equal, so all 100 slots start free and a Release beyond
        // what was acquired would throw SemaphoreFullException.
        _operationSemaphore = new SemaphoreSlim(MaxConcurrentOperations, MaxConcurrentOperations);
    }

    /// <inheritdoc />
    public async Task<Customer> CreateAsync(CustomerRequest request, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(request);

        // The null check runs before the activity starts, but validation runs inside it, so a
        // rejected request still produces a CreateCustomer activity tagged with its email.
        using var activity = _activitySource.StartActivity("CreateCustomer", ActivityKind.Internal);
        activity?.SetTag("customer.email", request.Email);

        // All rule failures are gathered first, so the exception names every problem at once, e.g.
        // "Invalid customer request: Phone is required, Type is required".
        if (!ValidateCustomerRequest(request, out var errors))
        {
            throw new CustomerValidationException(
                $"Invalid customer request: {string.Join(", ", errors)}");
        }

        // The wait comes after validation, so an invalid request never holds a slot. It also sits
        // before the try, so a wait cancelled through the token never reaches the finally and
        // cannot release a slot it never took.
        await _operationSemaphore.WaitAsync(cancellationToken);
        try
        {
            var httpRequest = _client.CreateRequest(HttpMethod.Post, "/api/v1/customers", request);
            return await _client.ExecuteRequestAsync<Customer>(httpRequest, cancellationToken);
        }
        finally
        {
            // Runs whether the request succeeds, fails or is cancelled, so all 100 slots are free
            // again between calls.
            _operationSemaphore.Release();
        }
    }

    /// <inheritdoc />
    public async Task<Customer> GetByIdAsync(string customerId, CancellationToken cancellationToken = default)
    {
        // The ID is checked before any activity starts, so a malformed ID throws ArgumentException
        // with no trace span and no network call.
        if (!IsValidCustomerId(customerId))
        {
            throw new ArgumentException("Invalid customer ID format", nameof(customerId));
        }

        using var activity = _activitySource.StartActivity("GetCustomerById", ActivityKind.Internal);
        activity?.SetTag("customer.id", customerId);

        // Escaping keeps the ID a single path segment. IDs that pass IsValidCustomerId are ASCII
        // letters and digits, so the escape leaves them unchanged.
        var httpRequest = _client.CreateRequest(HttpMethod.Get, $"/api/v1/customers/{Uri.EscapeDataString(customerId)}");
        return await _client.ExecuteRequestAsync<Customer>(httpRequest, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<Customer> UpdateAsync(string customerId, CustomerRequest request, CancellationToken cancellationToken = default)
    {
        if (!IsValidCustomerId(customerId))
        {
            throw new ArgumentException("Invalid customer ID format", nameof(customerId));
        }

        ArgumentNullException.ThrowIfNull(request);

        using var activity = _activitySource.StartActivity("UpdateCustomer", ActivityKind.Internal);
        activity?.SetTag("customer.id", customerId);

        // Uses the same full-body rules as CreateAsync, so an update must carry every required
        // field, not only the ones being changed.
        if (!ValidateCustomerRequest(request, out var errors))
        {
            throw new CustomerValidationException(
                $"Invalid customer request: {string.Join(", ", errors)}");
        }

        await _operationSemaphore.WaitAsync(cancellationToken);
        try
        {
            var httpRequest = _client.CreateRequest(HttpMethod.Put, $"/api/v1/customers/{Uri.EscapeDataString(customerId)}", request);
            return await _client.ExecuteRequestAsync<Customer>(httpRequest, cancellationToken);
        }
        finally
        {
            _operationSemaphore.Release();
        }
    }

    /// <inheritdoc />
    public async Task DeleteAsync(string customerId, CancellationToken cancellationToken = default)
    {
        if (!IsValidCustomerId(customerId))
        {
            throw new ArgumentException("Invalid customer ID format", nameof(customerId));
        }

        using var activity = _activitySource.StartActivity("DeleteCustomer", ActivityKind.Internal);
        activity?.SetTag("customer.id", customerId);

        await _operationSemaphore.WaitAsync(cancellationToken);
        try
        {
            var request = _client.CreateRequest(HttpMethod.Delete, $"/api/v1/customers/{Uri.EscapeDataString(customerId)}");
            await _client.ExecuteRequestAsync(request, cancellationToken);
            // Logged only when ExecuteRequestAsync returns without throwing.
            _logger?.LogInformation("Customer {CustomerId} deleted successfully", customerId);
        }
        finally
        {
            _operationSemaphore.Release();
        }
    }

    /// <inheritdoc />
    public async Task<CustomerListResponse> ListAsync(CustomerListRequest request, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(request);

        using var activity = _activitySource.StartActivity("ListCustomers", ActivityKind.Internal);
        activity?.SetTag("customers.page", request.Page);
        activity?.SetTag("customers.limit", request.Limit);

        // The query always carries page and limit; see BuildCustomerQueryString.
        var queryString = BuildCustomerQueryString(request);

        var httpRequest = _client.CreateRequest(HttpMethod.Get, $"/api/v1/customers{queryString}");
        var response = await _client.ExecuteRequestAsync<CustomerListResponse>(httpRequest, cancellationToken);

        // Count is read from the response, not from the requested limit, so a last page may report
        // fewer items.
        _logger?.LogDebug("Retrieved {Count} customers from page {Page}", response.Count, request.Page);

        return response;
    }

    /// <inheritdoc />
    public async IAsyncEnumerable<Customer> ListAllAsync(
        CustomerListRequest? request = null,
        [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // A null request means a default CustomerListRequest, with whatever page and limit that
        // model starts with.
        request ??= new CustomerListRequest();

        // The activity stays open for the whole enumeration. That lasts as long as the caller
        // keeps pulling items, and the activity closes when the iterator is disposed.
        using var activity = _activitySource.StartActivity("ListAllCustomers", ActivityKind.Internal);
        int currentPage = request.Page;
        int totalProcessed = 0;

        while (true)
        {
            // Checked once per page. Between pages the token also goes into ListAsync and
            // Task.Delay.
            cancellationToken.ThrowIfCancellationRequested();

            // A with-copy is made for each page, so the caller's request keeps its original Page.
            var currentRequest = request with { Page = currentPage };
            CustomerListResponse response;

            try
            {
                response = await ListAsync(currentRequest, cancellationToken);
            }
            catch (Exception ex) when (totalProcessed > 0 && IsTransientError(ex))
            {
                // If we've already processed some customers and hit a transient error,
                // log it and let the error reach the caller so a partial list is not taken as complete
                _logger?.LogWarning("Transient error on page {Page}, stopping enumeration: {Error}", currentPage, ex.Message);
                // The filter decides only whether a warning is logged. Errors on the first page,
                // or non-transient ones, propagate without it. In every case the exception ends
                // the enumeration after the items already yielded.
                throw;
            }

            foreach (var customer in response.Data)
            {
                // A page's items are yielded before the next page is requested, so only one page
                // is held at a time.
                yield return customer;
            }

            // Counted after the page's items have all been yielded.
            totalProcessed += response.Data.Count;

            // HasNext alone ends the loop; an empty page with HasNext true still leads to another
            // fetch.
            if (!response.HasNext)
            {
                break;
            }

            currentPage++;

            // Prevent potential memory issues by including a mechanism to yield control periodically
            if (totalProcessed % 1000 == 0) // Every 1000 items
            {
                // Pauses for MaxConcurrentOperations milliseconds (100). It fires only when the
                // running total lands exactly on a multiple of 1000: with a limit of 50 that is
                // every 20 pages, but with a limit of 30 it first happens at 3000 items. It never
                // fires after the last page, because the break comes first.
                await Task.Delay(MaxConcurrentOperations, cancellationToken);
            }
        }

        // This tag is set only when the loop ends through the last-page break. Cancellation or an
        // exception leaves it unset.
        activity?.SetTag("customers.total_processed", totalProcessed);
    }

    /// <inheritdoc />
    public async Task<Customer?> LookupByEmailAsync(string email, CancellationToken cancellationToken = default)
    {
        // Whitespace-only input is rejected here, so the trimmed value below is never empty.
        if (string.IsNullOrWhiteSpace(email))
        {
            throw new ArgumentException("Email cannot be null or empty", nameof(email));
        }

        using var activity = _activitySource.StartActivity("LookupCustomerByEmail", ActivityKind.Internal);

        var queryParams = System.Web.HttpUtility.ParseQueryString(string.Empty);
        queryParams["email"] = email.Trim().ToLowerInvariant();

        var request = _client.CreateRequest(HttpMethod.Get, $"/api/v1/customers/lookup?{queryParams}");
        try
        {
            return await _client.ExecuteRequestAsync<Customer>(request, cancellationToken);
        }
        catch (CalrezoApiException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
        {
            // Only a 404 becomes null; any other status or transport error propagates to the
            // caller.
            return null;
        }
    }

    /// <inheritdoc />
    public async Task<Customer?> LookupByPhoneAsync(string phone, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(phone))
        {
            throw new ArgumentException("Phone cannot be null or empty", nameof(phone));
        }

        using var activity = _activitySource.StartActivity("LookupCustomerByPhone", ActivityKind.Internal);

        // Normalize phone number for lookup
        var normalizedPhone = NormalizePhoneNumber(phone);

        var queryParams = System.Web.HttpUtility.ParseQueryString(string.Empty);
        // E.g. "+1 (555) 123-4567" is sent as +15551234567, with the plus encoded as %2b in the
        // query.
        queryParams["phone"] = normalizedPhone;

        var request = _client.CreateRequest(HttpMethod.Get, $"/api/v1/customers/lookup?{queryParams}");
        try
        {
            return await _client.ExecuteRequestAsync<Customer>(request, cancellationToken);
        }
        catch (CalrezoApiException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
        {
            // As in the email lookup, only NotFound maps to null.
            return null;
        }
    }

    /// <inheritdoc />
    public async Task<CustomerListResponse> SearchAsync(CustomerSearchRequest request, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(request);

        using var activity = _activitySource.StartActivity("SearchCustomers", ActivityKind.Internal);
        activity?.SetTag("search.query", request.Query);

        // The whole search request is sent as the POST body; nothing is checked locally beyond
        // null.
        var httpRequest = _client.CreateRequest(HttpMethod.Post, "/api/v1/customers/search", request);
        return await _client.ExecuteRequestAsync<CustomerListResponse>(httpRequest, cancellationToken);
    }

    #region Address Management

    /// <inheritdoc />
    public async Task<IReadOnlyList<CustomerAddress>> GetAddressesAsync(string customerId, CancellationToken cancellationToken = default)
    {
        if (!IsValidCustomerId(customerId))
        {
            throw new ArgumentException("Invalid customer ID format", nameof(customerId));
        }

        using var activity = _activitySource.StartActivity("GetCustomerAddresses", ActivityKind.Internal);
        activity?.SetTag("customer.id", customerId);

        var request = _client.CreateRequest(HttpMethod.Get, $"/api/v1/customers/{Uri.EscapeDataString(customerId)}/addresses");
        // The body is read as an array and returned through the IReadOnlyList interface.
        return await _client.ExecuteRequestAsync<CustomerAddress[]>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<CustomerAddress> CreateAddressAsync(string customerId, AddressRequest request, CancellationToken cancellationToken = default)
    {
        if (!IsValidCustomerId(customerId))
        {
            throw new ArgumentException("Invalid customer ID format", nameof(customerId));
        }

        ArgumentNullException.ThrowIfNull(request);

        using var activity = _activitySource.StartActivity("CreateCustomerAddress", ActivityKind.Internal);
        activity?.SetTag("customer.id", customerId);
        activity?.SetTag("address.label", request.Label);

        // Unlike customer writes, address writes do not take the semaphore and do no local check
        // of the address body.
        var httpRequest = _client.CreateRequest(HttpMethod.Post, $"/api/v1/customers/{Uri.EscapeDataString(customerId)}/addresses", request);
        return await _client.ExecuteRequestAsync<CustomerAddress>(httpRequest, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<CustomerAddress> UpdateAddressAsync(string customerId, string addressId, AddressRequest request, CancellationToken cancellationToken = default)
    {
        if (!IsValidCustomerId(customerId))
        {
            throw new ArgumentException("Invalid customer ID format", nameof(customerId));
        }
        // Address IDs follow the same 10-to-24-character alphanumeric rule as customer IDs.
        if (!IsValidAddressId(addressId))
        {
            throw new ArgumentException("Invalid address ID format", nameof(addressId));
        }

        ArgumentNullException.ThrowIfNull(request);

        using var activity = _activitySource.StartActivity("UpdateCustomerAddress", ActivityKind.Internal);
        activity?.SetTag("customer.id", customerId);
        activity?.SetTag("address.id", addressId);

        var httpRequest = _client.CreateRequest(HttpMethod.Put,
            $"/api/v1/customers/{Uri.EscapeDataString(customerId)}/addresses/{Uri.EscapeDataString(addressId)}", request);
        return await _client.ExecuteRequestAsync<CustomerAddress>(httpRequest, cancellationToken);
    }

    /// <inheritdoc />
    public async Task DeleteAddressAsync(string customerId, string addressId, CancellationToken cancellationToken = default)
    {
        if (!IsValidCustomerId(customerId))
        {
            throw new ArgumentException("Invalid customer ID format", nameof(customerId));
        }
        if (!IsValidAddressId(addressId))
        {
            throw new ArgumentException("Invalid address ID format", nameof(addressId));
        }

        using var activity = _activitySource.StartActivity("DeleteCustomerAddress", ActivityKind.Internal);
        activity?.SetTag("customer.id", customerId);
        activity?.SetTag("address.id", addressId);

        var request = _client.CreateRequest(HttpMethod.Delete,
            $"/api/v1/customers/{Uri.EscapeDataString(customerId)}/addresses/{Uri.EscapeDataString(addressId)}");
        await _client.ExecuteRequestAsync(request, cancellationToken);
        _logger?.LogInformation("Address {AddressId} deleted for customer {CustomerId}", addressId, customerId);
    }

    #endregion

    #region Customer Groups

    /// <inheritdoc />
    public async Task<CustomerGroupListResponse> GetGroupsAsync(int page = 1, int limit = 50, CancellationToken cancellationToken = default)
    {
        using var activity = _activitySource.StartActivity("GetCustomerGroups", ActivityKind.Internal);

        var queryParams = System.Web.HttpUtility.ParseQueryString(string.Empty);
        // Page and limit are passed through as given, with no local range check.
        queryParams["page"] = page.ToString();
        queryParams["limit"] = limit.ToString();

        var request = _client.CreateRequest(HttpMethod.Get, $"/api/v1/customer-groups?{queryParams}");
        return await _client.ExecuteRequestAsync<CustomerGroupListResponse>(request, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<CustomerGroup> CreateGroupAsync(CustomerGroupRequest request, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(request);

        using var activity = _activitySource.StartActivity("CreateCustomerGroup", ActivityKind.Internal);
        activity?.SetTag("group.name", request.Name);

        var httpRequest = _client.CreateRequest(HttpMethod.Post, "/api/v1/customer-groups", request);
        return await _client.ExecuteRequestAsync<CustomerGroup>(httpRequest, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<CustomerGroup> UpdateGroupAsync(string groupId, CustomerGroupRequest request, CancellationToken cancellationToken = default)
    {
        if (!IsValidGroupId(groupId))
        {
            throw new ArgumentException("Invalid group ID format", nameof(groupId));
        }

        ArgumentNullException.ThrowIfNull(request);

        using var activity = _activitySource.StartActivity("UpdateCustomerGroup", ActivityKind.Internal);
        activity?.SetTag("group.id", groupId);

        var httpRequest = _client.CreateRequest(HttpMethod.Put, $"/api/v1/customer-groups/{Uri.EscapeDataString(groupId)}", request);
        return await _client.ExecuteRequestAsync<CustomerGroup>(httpRequest, cancellationToken);
    }

    /// <inheritdoc />
    public async Task DeleteGroupAsync(string groupId, CancellationToken cancellationToken = default)
    {
        if (!IsValidGroupId(groupId))
        {
            throw new ArgumentException("Invalid group ID format", nameof(groupId));
        }

        using var activity = _activitySource.StartActivity("DeleteCustomerGroup", ActivityKind.Internal);
        activity?.SetTag("group.id", groupId);

        var request = _client.CreateRequest(HttpMethod.Delete, $"/api/v1/customer-groups/{Uri.EscapeDataString(groupId)}");
        await _client.ExecuteRequestAsync(request, cancellationToken);
        _logger?.LogInformation("Customer group {GroupId} deleted", groupId);
    }

    #endregion

    #region Private Helper Methods

    /// <summary>
    /// Builds "?page=..&amp;limit=.." and adds search, status and type only when they are not
    /// blank. For example, Page 2, Limit 50, Search "ann" and Status " " give
    /// "?page=2&amp;limit=50&amp;search=ann". Page and limit are always set, so the collection is
    /// never empty and the "?" is always added.
    /// </summary>
    private static string BuildCustomerQueryString(CustomerListRequest request)
    {
        var queryParams = System.Web.HttpUtility.ParseQueryString(string.Empty);
        queryParams["page"] = request.Page.ToString();
        queryParams["limit"] = request.Limit.ToString();

        if (!string.IsNullOrWhiteSpace(request.Search))
        {
            queryParams["search"] = request.Search;
        }

        if (!string.IsNullOrWhiteSpace(request.Status))
        {
            queryParams["status"] = request.Status;
        }

        if (!string.IsNullOrWhiteSpace(request.Type))
        {
            queryParams["type"] = request.Type;
        }

        var queryString = queryParams.ToString();
        return string.IsNullOrEmpty(queryString) ? string.Empty : "?" + queryString;
    }

    private static bool ValidateCustomerRequest(CustomerRequest request, out List<string> errors)
    {
        // Every check below runs no matter what failed earlier, so errors collects all problems,
        // in this order.
        errors = [];

        if (string.IsNullOrWhiteSpace(request.FirstName))
            errors.Add("First name is required");

        if (string.IsNullOrWhiteSpace(request.LastName))
            errors.Add("Last name is required");

        if (string.IsNullOrWhiteSpace(request.Email))
            errors.Add("Email is required");

        // The later length check counts characters of the raw string, formatting included, so
        // "(555) 1234" (10 characters, 7 digits) passes.
        if (string.IsNullOrWhiteSpace(request.Phone))
            errors.Add("Phone is required");

        // Email format validation
        if (!string.IsNullOrWhiteSpace(request.Email) && !IsValidEmail(request.Email))
            errors.Add("Invalid email format");

        // Phone format validation (basic)
        if (!string.IsNullOrWhiteSpace(request.Phone) && request.Phone.Length < 10)
            errors.Add("Phone must be at least 10 digits");

        // Status validation
        if (string.IsNullOrWhiteSpace(request.Status))
        {
            errors.Add("Status is required");
        }
        else if (!sourceArray.Contains(request.Status.ToLower()))
        {
            // The lowercased value is compared against sourceArray, so "Active" passes and
            // "archived" fails.
            errors.Add("Status must be one of: active, inactive, pending or banned");
        }

        // Type validation
        var validTypes = new[] { "individual", "corporate", "vip" };
        // Type is required like Status and is also compared lowercased against validTypes.
        if (string.IsNullOrWhiteSpace(request.Type))
        {
            errors.Add("Type is required");
        }
        else if (!validTypes.Contains(request.Type.ToLower()))
        {
            errors.Add("Type must be one of: individual, corporate, vip");
        }

        // Gender validation (optional)
        if (!string.IsNullOrWhiteSpace(request.Gender))
        {
            // Gender is optional: a blank value skips the check, and any other value must match
            // one of these three after lowercasing.
            var validGenders = new[] { "male", "female", "other" };
            if (!validGenders.Contains(request.Gender.ToLower()))
            {
                errors.Add("Gender must be one of: male, female, other");
            }
        }

        // Birthdate validation (optional)
        if (!string.IsNullOrWhiteSpace(request.Birthdate) &&
            !DateTime.TryParseExact(request.Birthdate, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out _))
        {
            // TryParseExact needs the exact pattern and a real date, so "1990-2-3" and
            // "1990-02-30" both fail while "1990-02-03" passes; a blank birthdate is allowed.
            errors.Add("Birthdate must be in YYYY-MM-DD format");
        }

        // True only when no rule added a message; on success errors is still returned, empty.
        return errors.Count == 0;
    }

    /// <summary>
    /// All three ID kinds share one format rule.
    /// </summary>
    private static bool IsValidCustomerId(string? id) => IsPocketBaseId(id);
    private static bool IsValidAddressId(string? id) => IsPocketBaseId(id);
    private static bool IsValidGroupId(string? id) => IsPocketBaseId(id);

    /// <summary>
    /// Validates PocketBase-style IDs (alphanumeric, 10 to 24 characters).
    /// </summary>
    private static bool IsPocketBaseId(string? id)
    {
        // A blank ID, or one shorter than 10 or longer than 24 characters, fails. "abc123" (6) is
        // rejected, while a 15-character "a1b2c3d4e5f6g7h" goes on to the character check.
        if (string.IsNullOrWhiteSpace(id) || id.Length < 10 || id.Length > 24)
        {
            return false;
        }

        // PocketBase IDs are alphanumeric
        foreach (char c in id)
        {
            // ASCII only, so a hyphen, an underscore or an accented letter such as 'é' makes the
            // ID invalid.
            if (!char.IsAsciiLetterOrDigit(c))
            {
                return false;
            }
        }

        return true;
    }

    private static bool IsValidEmail(string email)
    {
        try
        {
            // MailAddress throws on unparseable input, which the catch below turns into false.
            var addr = new System.Net.Mail.MailAddress(email);
            return addr.Address == email;
        }
        catch
        {
            return false;
        }
    }

    private static string NormalizePhoneNumber(string phone)
    {
        if (string.IsNullOrWhiteSpace(phone))
            return string.Empty;

        // Remove all non-digit characters except leading +
        var normalized = System.Text.RegularExpressions.Regex.Replace(phone, @"[^\d+]", "");

        // Ensure + is only at the beginning
        if (normalized.Contains('+'))
        {
            // Every '+' is stripped, then one is put back only if the string started with it. "+1
            // (555) 123-4567" becomes "+15551234567", "1+555" becomes "1555", and "++44" becomes
            // "+44".
            normalized = (normalized.StartsWith('+') ? "+" : string.Empty) + normalized.Replace("+", string.Empty);
        }

        return normalized;
    }

    private static bool IsTransientError(Exception ex)
    {
        // Network failures, timeouts, TaskCanceledException and API errors with status 500 or
        // above count as transient. For example, 503 counts, while 404 and 429 do not.
        return ex is HttpRequestException or
               TaskCanceledException or
               TimeoutException or
               CalrezoApiException { StatusCode: >= HttpStatusCode.InternalServerError };
    }

    #endregion
}
