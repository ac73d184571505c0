/*
 * Exercises customer addresses two ways: through the fluent builders reached from
 * client.Customers() and through the methods on the underlying client's Customers, and checks that
 * both agree. Each test starts its own StandInServer, creates one customer there and disposes the
 * client when the test ends. The Address helper derives the first address line from the label, so
 * assertions can name lines such as "Office street 1". The tests cover listing, adding with one
 * default, updating and deleting, and the argument and not-found errors each path is expected to
 * raise.
 */
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Tests;

public class AddressTests
{
    /// <summary>
    /// Every call starts a new server, so one test never sees another test's customers or
    /// addresses.
    /// </summary>
    private static async Task<(CalrezoClient Client, string CustomerId)> ClientWithCustomerAsync()
    {
        var server = await StandInServer.StartAsync();
        var client = await server.ClientAsync();
        var customer = await client.Customers().Create().WithName("Ana", "Haddad").WithEmail("ana@shop.test")
            .WithPhone("0501234567").ExecuteAsync();
        return (client, customer.Id);
    }

    /// <summary>
    /// Country is sent in lower case, and the tests expect it back as "SA". IsDefault is false
    /// unless the caller asks for a default.
    /// </summary>
    private static AddressRequest Address(string label, string city, bool isDefault = false) => new()
    {
        Label = label, AddressLine1 = $"{label} street 1", City = city, State = "Riyadh Province", Country = "sa", IsDefault = isDefault
    };

    [Fact]
    public async Task List_a_customers_addresses()
    {
        var (client, customerId) = await ClientWithCustomerAsync();
        // The await using disposes the client at the end of the test, even when an assertion
        // throws.
        await using var _ = client;
        var customers = client.GetUnderlyingClient().Customers;
        await customers.CreateAddressAsync(customerId, Address("Home", "Riyadh", isDefault: true));
        await customers.CreateAddressAsync(customerId, Address("Office", "Diriyah"));

        var listed = await client.Customers().ForCustomer(customerId).ListAddresses().ExecuteAsync();

        // The addresses are expected in the order they were created.
        Assert.Equal(["Home", "Office"], listed.Select(a => a.Label));
        Assert.Equal(("Riyadh", "SA", true), (listed[0].City, listed[0].Country, listed[0].IsDefault));
        // xUnit compares the two lists element by element, so the builder and the direct call must
        // yield equal address objects.
        Assert.Equal(listed, await customers.GetAddressesAsync(customerId));
        // A well-formed id that matches no customer is expected to give CalrezoNotFoundException,
        // while "ana" is expected to be refused with ArgumentException.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => customers.GetAddressesAsync("abcdefghij12345"));
        await Assert.ThrowsAsync<ArgumentException>(() => customers.GetAddressesAsync("ana"));
    }

    [Fact]
    public async Task Add_addresses_with_one_default_at_a_time()
    {
        var (client, customerId) = await ClientWithCustomerAsync();
        await using var _ = client;

        // The label has surrounding spaces and the country is lower case, and the assertions below
        // expect "Home" and "SA".
        var home = await client.Customers().ForCustomer(customerId).CreateAddress().WithLabel(" Home ")
            .WithAddress("King Fahd Road 12", "Flat 3").InLocation("Riyadh", "Riyadh Province").InCountry("sa").AsDefault().ExecuteAsync();
        // A second default is expected to clear the first, so the stored list should show home as
        // false and office as true.
        var office = await client.GetUnderlyingClient().Customers.CreateAddressAsync(customerId, Address("Office", "Jeddah", isDefault: true));

        Assert.Matches("^[a-z0-9]{10,24}$", home.Id);
        Assert.Equal(("Home", "Flat 3", "SA"), (home.Label, home.AddressLine2, home.Country));
        var stored = await client.Customers().ForCustomer(customerId).ListAddresses().ExecuteAsync();
        Assert.Equal([(home.Id, false), (office.Id, true)], stored.Select(a => (a.Id, a.IsDefault)));
        // Assert.Throws is synchronous, so InCountry must reject the three-letter code when it is
        // called, before any request is sent.
        Assert.Throws<ArgumentException>(() => client.Customers().ForCustomer(customerId).CreateAddress().InCountry("SAU"));
        // The with expression goes through Country's setter, so AddressRequest is expected to
        // check the code when it is set.
        Assert.Throws<ArgumentException>(() => Address("Depot", "Dammam") with { Country = "SAU" });
    }

    [Fact]
    public async Task Update_an_address()
    {
        var (client, customerId) = await ClientWithCustomerAsync();
        await using var _ = client;
        var customers = client.GetUnderlyingClient().Customers;
        var home = await customers.CreateAddressAsync(customerId, Address("Home", "Riyadh", isDefault: true));
        var office = await customers.CreateAddressAsync(customerId, Address("Office", "Riyadh"));

        // Only the location and the default flag are sent, and the assertion expects the label and
        // first line to stay as they were created.
        var moved = await client.Customers().ForCustomer(customerId).UpdateAddress(office.Id)
            .InLocation("Jeddah", "Makkah Province").AsDefault().ExecuteAsync();
        // This full replacement has IsDefault false, so Office is expected to remain the only
        // default.
        await customers.UpdateAddressAsync(customerId, home.Id, Address("Family home", "Riyadh"));

        Assert.Equal(("Office", "Office street 1", "Jeddah", "Makkah Province", true),
            (moved.Label, moved.AddressLine1, moved.City, moved.State, moved.IsDefault));
        var stored = await customers.GetAddressesAsync(customerId);
        Assert.Equal([("Family home", false), ("Office", true)], stored.Select(a => (a.Label, a.IsDefault)));
        // An unknown address id updated with only AsNonDefault is expected to give
        // InvalidOperationException rather than CalrezoNotFoundException.
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            client.Customers().ForCustomer(customerId).UpdateAddress("abcdefghij12345").AsNonDefault().ExecuteAsync());
    }

    [Fact]
    public async Task Delete_addresses()
    {
        var (client, customerId) = await ClientWithCustomerAsync();
        await using var _ = client;
        var customers = client.GetUnderlyingClient().Customers;
        var home = await customers.CreateAddressAsync(customerId, Address("Home", "Riyadh"));
        var office = await customers.CreateAddressAsync(customerId, Address("Office", "Riyadh"));
        var depot = await customers.CreateAddressAsync(customerId, Address("Depot", "Dammam"));

        Assert.True(await client.Customers().ForCustomer(customerId).DeleteAddress(home.Id).ExecuteAsync());
        await customers.DeleteAddressAsync(customerId, office.Id);

        // Assert.Single fails unless exactly one address remains.
        Assert.Equal(depot.Id, Assert.Single(await customers.GetAddressesAsync(customerId)).Id);
        // Deleting an address a second time is expected to raise CalrezoNotFoundException.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => customers.DeleteAddressAsync(customerId, home.Id));
    }
}
