/*
 * Collects a new customer's fields through chained setters that each check and normalize their
 * input right away, throwing ArgumentException on bad values. Each setter overwrites the builder's
 * own field and returns the same instance, so a later call replaces an earlier one.
 * ExecuteInternalAsync then rejects the request if name, email or phone was never set, copies
 * every field into a CustomerRequest and hands it to the service's CreateAsync. Status and type
 * start as "active" and "individual"; birthdate and gender stay null unless set.
 */
using System.Text.RegularExpressions;
using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Customer management sub-builder
/// </summary>
public sealed class CustomerCreateBuilder : BuilderBase<CustomerCreateBuilder, Customer>
{
    private readonly ICustomerService _service;
    private string? _birthdate;
    private string? _gender;

    // Required fields
    private string _email = "";
    /// <summary>
    /// Empty strings mark required fields as not yet set, which ExecuteInternalAsync turns into an
    /// InvalidOperationException.
    /// </summary>
    private string _firstName = "";
    private string _lastName = "";
    private string _phone = "";

    // Optional fields
    private string _status = "active";
    private string _type = "individual";

    internal CustomerCreateBuilder(ICustomerService service, ErrorHandler errorHandler, ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// Set customer name (required)
    /// </summary>
    public CustomerCreateBuilder WithName(string firstName, string lastName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(firstName);
        ArgumentException.ThrowIfNullOrWhiteSpace(lastName);

        // Trimming happens only after the whitespace check, so a value that trims to empty never
        // gets here.
        _firstName = firstName.Trim();
        _lastName = lastName.Trim();
        return this;
    }

    /// <summary>
    /// Set customer email (required)
    /// </summary>
    public CustomerCreateBuilder WithEmail(string email)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(email);

        _email = email.Trim().ToLowerInvariant();
        return this;
    }

    /// <summary>
    /// Set customer phone number (required)
    /// Accepts local and international formats
    /// </summary>
    public CustomerCreateBuilder WithPhone(string phone)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(phone);

        // Basic phone validation and normalization
        var cleaned = Regex.Replace(phone, @"[^\d+]", "");

        // Handle international format
        if (cleaned.Contains('+'))
            cleaned = "+" + cleaned.Replace("+", "");

        // The cleaned value keeps only digits and '+', with any '+' moved to the front: "+1 (555)
        // 555+1212" becomes "+15555551212". The length test counts the '+', so nine digits after a
        // '+' still pass with length 10.
        if (cleaned.Length < 10)
            throw new ArgumentException("Phone number must have at least 10 digits", nameof(phone));

        // The normalized form is stored, not what the caller passed.
        _phone = cleaned;
        return this;
    }

    /// <summary>
    /// Set customer birthdate in YYYY-MM-DD format (optional)
    /// </summary>
    public CustomerCreateBuilder WithBirthdate(string birthdate)
    {
        // The exact pattern rejects single-digit months or days and impossible days such as day 30
        // of month 02. The caller's string is stored unchanged once it parses.
        if (!DateTime.TryParseExact(birthdate, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out _))
            throw new ArgumentException("Birthdate must be in YYYY-MM-DD format", nameof(birthdate));

        _birthdate = birthdate;
        return this;
    }

    /// <summary>
    /// Set customer birthdate (optional)
    /// </summary>
    public CustomerCreateBuilder WithBirthdate(DateTime birthdate)
    {
        // Only the date part is kept; any time of day is dropped.
        _birthdate = birthdate.ToString("yyyy-MM-dd");
        return this;
    }

    /// <summary>
    /// Set customer gender (optional)
    /// </summary>
    public CustomerCreateBuilder WithGender(string gender)
    {
        var validGenders = new[] { "male", "female", "other" };
        // Matching is on the lower-cased input, so "Male" is accepted and stored as "male".
        if (!validGenders.Contains(gender.ToLowerInvariant()))
            throw new ArgumentException($"Gender must be one of: {string.Join(", ", validGenders)}", nameof(gender));

        _gender = gender.ToLowerInvariant();
        return this;
    }

    /// <summary>
    /// Set customer type (individual/corporate/vip)
    /// </summary>
    public CustomerCreateBuilder AsType(string type)
    {
        var validTypes = new[] { "individual", "corporate", "vip" };
        if (!validTypes.Contains(type.ToLowerInvariant()))
            throw new ArgumentException($"Type must be one of: {string.Join(", ", validTypes)}", nameof(type));

        _type = type.ToLowerInvariant();
        return this;
    }

    /// <summary>
    /// Set customer status (active/inactive/pending)
    /// </summary>
    public CustomerCreateBuilder WithStatus(string status)
    {
        var validStatuses = new[] { "active", "inactive", "pending" };
        if (!validStatuses.Contains(status.ToLowerInvariant()))
            throw new ArgumentException($"Status must be one of: {string.Join(", ", validStatuses)}", nameof(status));

        _status = status.ToLowerInvariant();
        return this;
    }

    /// <summary>
    /// Mark customer as active (convenience method)
    /// </summary>
    public CustomerCreateBuilder AsActive() => WithStatus("active");

    /// <summary>
    /// Mark customer as VIP (convenience method)
    /// </summary>
    public CustomerCreateBuilder AsVip() => AsType("vip");

    /// <summary>
    /// Mark customer as corporate (convenience method)
    /// </summary>
    public CustomerCreateBuilder AsCorporate() => AsType("corporate");

    /// <summary>
    /// Fields are checked in order, first name, last name, email, phone, and only the first missing
    /// one is reported.
    /// </summary>
    protected override async Task<Customer> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Validate required fields
        if (string.IsNullOrWhiteSpace(_firstName))
            throw new InvalidOperationException("First name is required. Call WithName() before executing.");

        if (string.IsNullOrWhiteSpace(_lastName))
            throw new InvalidOperationException("Last name is required. Call WithName() before executing.");

        if (string.IsNullOrWhiteSpace(_email))
            throw new InvalidOperationException("Email is required. Call WithEmail() before executing.");

        if (string.IsNullOrWhiteSpace(_phone))
            throw new InvalidOperationException("Phone is required. Call WithPhone() before executing.");

        var request = new CustomerRequest
        {
            FirstName = _firstName,
            LastName = _lastName,
            Email = _email,
            Phone = _phone,
            Status = _status,
            Type = _type,
            Birthdate = _birthdate,
            Gender = _gender
        };

        // ConfigureAwait(false) resumes without the caller's synchronization context.
        return await _service.CreateAsync(request, cancellationToken)
            .ConfigureAwait(false);
    }
}
