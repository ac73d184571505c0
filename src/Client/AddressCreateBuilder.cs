using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Fluent builder for creating new customer addresses.
/// </summary>
public sealed class AddressCreateBuilder : BuilderBase<AddressCreateBuilder, CustomerAddress>
{
    private readonly string _customerId;
    private readonly ICustomerService _service;
    /// <summary>
    /// Required text fields start as empty strings so that ExecuteInternalAsync can detect a setter
    /// that was never called by using IsNullOrWhiteSpace.
    /// </summary>
    private string _addressLine1 = "";
    private string? _addressLine2;
    private string _city = "";
    private string _country = "";
    /// <summary>
    /// Stays false unless AsDefault is called, and no method here sets it back.
    /// </summary>
    private bool _isDefault = false;
    private string _label = "";
    private string _state = "";

    internal AddressCreateBuilder(
        string customerId,
        ICustomerService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        // customerId is stored without a null or blank check.
        _customerId = customerId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// Sets the label for the address (e.g., "Home", "Office").
    /// </summary>
    public AddressCreateBuilder WithLabel(string label)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(label);
        _label = label.Trim();
        return this;
    }

    /// <summary>
    /// Sets the street address lines.
    /// </summary>
    public AddressCreateBuilder WithAddress(string line1, string? line2 = null)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(line1);
        _addressLine1 = line1.Trim();
        _addressLine2 = line2?.Trim();
        return this;
    }

    /// <summary>
    /// Sets the city and state/province.
    /// </summary>
    public AddressCreateBuilder InLocation(string city, string state)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(city);
        ArgumentException.ThrowIfNullOrWhiteSpace(state);
        _city = city.Trim();
        _state = state.Trim();
        return this;
    }

    /// <summary>
    /// Sets the country code (e.g., "US", "KE").
    /// </summary>
    public AddressCreateBuilder InCountry(string countryCode)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(countryCode);
        // Length is checked before any trimming, so " US" is rejected while "ke" passes and is
        // stored as "KE".
        if (countryCode.Length != 2)
            throw new ArgumentException("Country code must be exactly 2 characters", nameof(countryCode));

        _country = countryCode.ToUpperInvariant();
        return this;
    }

    /// <summary>
    /// Marks this address as the default shipping address.
    /// </summary>
    public AddressCreateBuilder AsDefault()
    {
        _isDefault = true;
        return this;
    }

    /// <summary>
    /// Internal execution method that handles the actual address creation.
    /// </summary>
    protected override async Task<CustomerAddress> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // Validate required fields
        if (string.IsNullOrWhiteSpace(_label))
            throw new InvalidOperationException("Label is required. Call WithLabel() before executing.");

        // The checks run in a fixed order and the first failure throws, so only one missing field
        // is reported per attempt.
        if (string.IsNullOrWhiteSpace(_addressLine1))
            throw new InvalidOperationException("Address line 1 is required. Call WithAddress() before executing.");

        if (string.IsNullOrWhiteSpace(_city))
            throw new InvalidOperationException("City is required. Call InLocation() before executing.");

        if (string.IsNullOrWhiteSpace(_state))
            throw new InvalidOperationException("State is required. Call InLocation() before executing.");

        if (string.IsNullOrWhiteSpace(_country))
            throw new InvalidOperationException("Country is required. Call InCountry() before executing.");

        // Every value in the request has already been trimmed or upper-cased by its setter.
        var request = new AddressRequest
        {
            Label = _label,
            AddressLine1 = _addressLine1,
            AddressLine2 = _addressLine2,
            City = _city,
            State = _state,
            Country = _country,
            IsDefault = _isDefault
        };

        // ConfigureAwait(false) lets the continuation run without returning to the caller's
        // synchronization context.
        return await _service.CreateAddressAsync(_customerId, request, cancellationToken)
            .ConfigureAwait(false);
    }
}
