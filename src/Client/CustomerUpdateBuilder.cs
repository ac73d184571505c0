using System.Text.RegularExpressions;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Fluent builder for updating customer information
/// </summary>
/// <example>
/// <code>
/// // Update email and phone with fluent syntax
/// var updated = await client.Customers.Update(customerId)
///     .WithEmail("new.email@example.com")
///     .WithPhone("+1234567890")
///     .WithStatus("inactive")
///     .ExecuteAsync();
/// 
/// // Async/await pattern
/// var customer = await client.Customers.Update(customerId)
///     .WithName("Jane", "Smith")
///     .Activate()
///     .ExecuteAsync();
/// </code>
/// </example>
public sealed class CustomerUpdateBuilder : BuilderBase<CustomerUpdateBuilder, Customer>
{
    private readonly string _customerId;
    private readonly ICustomerService _service;
    /// <summary>
    /// Tracks whether any With method ran; an empty set means ExecuteAsync only re-reads the
    /// customer.
    /// </summary>
    private readonly HashSet<string> _modifiedFields = [];
    private string? _birthdate;
    private string? _email;
    private string? _firstName;
    private string? _gender;
    private string? _lastName;
    private string? _phone;
    private string? _status;
    
    private string? _type;

    internal CustomerUpdateBuilder(
        string customerId,
        ICustomerService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(customerId);

        _customerId = customerId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// Updates the customer's name
    /// </summary>
    public CustomerUpdateBuilder WithName(string firstName, string lastName)
    {
        _firstName = firstName.Trim();
        _lastName = lastName.Trim();
        _modifiedFields.Add("FirstName");
        _modifiedFields.Add("LastName");
        return this;
    }

    /// <summary>
    /// Updates the customer's email
    /// </summary>
    public CustomerUpdateBuilder WithEmail(string email)
    {
        _email = email.Trim().ToLowerInvariant();
        _modifiedFields.Add("Email");
        return this;
    }

    /// <summary>
    /// Updates the customer's phone
    /// </summary>
    public CustomerUpdateBuilder WithPhone(string phone)
    {
        // Keeps only digits and plus signs; e.g. "+1 (234) 567-890" becomes "+1234567890".
        var normalized = Regex.Replace(phone, @"[^\d+]", "");
        if (normalized.Contains('+'))
        {
            // As on create, every plus is dropped and one plus is prefixed, so "+1234" stays "+1234".
            normalized = "+" + normalized.Replace("+", "");
        }
        _phone = normalized;
        _modifiedFields.Add("Phone");
        return this;
    }

    /// <summary>
    /// Updates the customer's status
    /// </summary>
    public CustomerUpdateBuilder WithStatus(string status)
    {
        var validStatuses = new[] { "active", "inactive", "pending" };
        // Comparison is case-insensitive and the stored value is lower-cased.
        if (!validStatuses.Contains(status.ToLowerInvariant()))
        {
            throw new ArgumentException($"Status must be one of: {string.Join(", ", validStatuses)}", nameof(status));
        }
        _status = status.ToLowerInvariant();
        _modifiedFields.Add("Status");
        return this;
    }

    /// <summary>
    /// Sets customer to active status.
    /// </summary>
    public CustomerUpdateBuilder Activate()
    {
        return WithStatus("active");
    }

    /// <summary>
    /// Sets customer to inactive status.
    /// </summary>
    public CustomerUpdateBuilder Deactivate()
    {
        return WithStatus("inactive");
    }

    /// <summary>
    /// Updates the customer's type
    /// </summary>
    public CustomerUpdateBuilder WithType(string type)
    {
        var validTypes = new[] { "individual", "corporate", "vip" };
        if (!validTypes.Contains(type.ToLowerInvariant()))
        {
            throw new ArgumentException($"Type must be one of: {string.Join(", ", validTypes)}", nameof(type));
        }
        _type = type.ToLowerInvariant();
        _modifiedFields.Add("Type");
        return this;
    }

    /// <summary>
    /// Updates the customer's birthdate
    /// </summary>
    public CustomerUpdateBuilder WithBirthdate(string? birthdate)
    {
        // Null is accepted; a non-null value must match yyyy-MM-dd exactly, e.g. "1990-02-30"
        // fails as an invalid date.
        if (birthdate != null && !DateTime.TryParseExact(birthdate, "yyyy-MM-dd", null, 
            System.Globalization.DateTimeStyles.None, out _))
        {
            throw new ArgumentException("Birthdate must be in YYYY-MM-DD format", nameof(birthdate));
        }
        // Null is stored but the merge below falls back to the current value for null, so null
        // does not clear the birthdate.
        _birthdate = birthdate;
        _modifiedFields.Add("Birthdate");
        return this;
    }

    /// <summary>
    /// Updates the customer's gender
    /// </summary>
    public CustomerUpdateBuilder WithGender(string? gender)
    {
        if (gender != null)
        {
            var validGenders = new[] { "male", "female", "other" };
            if (!validGenders.Contains(gender.ToLowerInvariant()))
            {
                throw new ArgumentException($"Gender must be one of: {string.Join(", ", validGenders)}", nameof(gender));
            }
            gender = gender.ToLowerInvariant();
        }
        // As with birthdate, a null gender ends up keeping the current value after the merge.
        _gender = gender;
        _modifiedFields.Add("Gender");
        return this;
    }

    protected override async Task<Customer> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Skip update if no fields were modified
        if (_modifiedFields.Count == 0)
        {
            Logger?.LogWarning("No fields modified for customer update {CustomerId}", _customerId);
            return await _service.GetByIdAsync(_customerId, cancellationToken).ConfigureAwait(false);
        }

        // Get current customer to merge non-updated fields
        var currentCustomer = await _service.GetByIdAsync(_customerId, cancellationToken).ConfigureAwait(false);

        var request = new CustomerRequest
        {
            FirstName = _firstName ?? currentCustomer.FirstName,
            LastName = _lastName ?? currentCustomer.LastName,
            Email = _email ?? currentCustomer.Email,
            Phone = _phone ?? currentCustomer.Phone,
            Status = _status ?? currentCustomer.Status,
            Type = _type ?? currentCustomer.Type,
            Birthdate = _birthdate ?? currentCustomer.Birthdate,
            Gender = _gender ?? currentCustomer.Gender
        };

        return await _service.UpdateAsync(_customerId, request, cancellationToken).ConfigureAwait(false);
    }
}
