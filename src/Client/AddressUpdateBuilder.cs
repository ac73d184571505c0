using ObleNia.Exceptions;
using ObleNia.Logging;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Client;

/// <summary>
/// Fluent builder for updating customer addresses.
/// </summary>
public sealed class AddressUpdateBuilder : BuilderBase<AddressUpdateBuilder, CustomerAddress>
{
    private readonly string _addressId;
    private readonly string _customerId;
    private readonly ICustomerService _service;
    private string? _addressLine1;
    private string? _addressLine2;
    private string? _city;
    private string? _country;
    private bool? _isDefault;
    private string? _label;
    private string? _state;

    internal AddressUpdateBuilder(
        string customerId,
        string addressId,
        ICustomerService service,
        ErrorHandler errorHandler,
        ICalrezoLogger? logger)
        : base(errorHandler, logger)
    {
        _customerId = customerId;
        _addressId = addressId;
        _service = service ?? throw new ArgumentNullException(nameof(service));
    }

    /// <summary>
    /// Updates the label for the address.
    /// </summary>
    public AddressUpdateBuilder WithLabel(string label)
    {
        // No null check: a null label throws NullReferenceException from Trim, unlike the create
        // builder.
        _label = label.Trim();
        return this;
    }

    /// <summary>
    /// Updates the street address lines.
    /// </summary>
    public AddressUpdateBuilder WithAddress(string line1, string? line2 = null)
    {
        _addressLine1 = line1.Trim();
        // Calling WithAddress with only line1 sets line2 to null, which then falls back to the
        // existing line2 rather than clearing it.
        _addressLine2 = line2?.Trim();
        return this;
    }

    /// <summary>
    /// Updates the city and state/province.
    /// </summary>
    public AddressUpdateBuilder InLocation(string city, string state)
    {
        _city = city.Trim();
        _state = state.Trim();
        return this;
    }

    /// <summary>
    /// Updates the country code.
    /// </summary>
    public AddressUpdateBuilder InCountry(string countryCode)
    {
        // Null or whitespace passes; null then keeps the existing country, while whitespace is
        // stored as is and overrides it.
        if (!string.IsNullOrWhiteSpace(countryCode) && countryCode.Length != 2)
            throw new ArgumentException("Country code must be exactly 2 characters", nameof(countryCode));

        _country = countryCode?.ToUpperInvariant();
        return this;
    }

    /// <summary>
    /// Marks this address as the default shipping address.
    /// </summary>
    public AddressUpdateBuilder AsDefault()
    {
        _isDefault = true;
        return this;
    }

    /// <summary>
    /// Marks this address as not the default shipping address.
    /// </summary>
    public AddressUpdateBuilder AsNonDefault()
    {
        _isDefault = false;
        return this;
    }

    /// <summary>
    /// Internal execution method that handles the actual address update.
    /// </summary>
    protected override async Task<CustomerAddress> ExecuteInternalAsync(CancellationToken cancellationToken)
    {
        // First, get the existing address to preserve values not being updated
        var existingAddresses = await _service.GetAddressesAsync(_customerId, cancellationToken)
            .ConfigureAwait(false);

        // Address ids are compared with ordinal equality; a customer with no matching address
        // fails before any update is sent.
        var existingAddress = existingAddresses.FirstOrDefault(a => a.Id == _addressId);
        if (existingAddress == null)
            throw new InvalidOperationException($"Address {_addressId} not found for customer {_customerId}");

        // Build update request using existing values as defaults
        var request = new AddressRequest
        {
            Label = _label ?? existingAddress.Label,
            AddressLine1 = _addressLine1 ?? existingAddress.AddressLine1,
            AddressLine2 = _addressLine2 ?? existingAddress.AddressLine2,
            City = _city ?? existingAddress.City,
            State = _state ?? existingAddress.State,
            Country = _country ?? existingAddress.Country,
            IsDefault = _isDefault ?? existingAddress.IsDefault
        };

        return await _service
            .UpdateAddressAsync(_customerId, _addressId, request, cancellationToken)
            .ConfigureAwait(false);
    }
}
