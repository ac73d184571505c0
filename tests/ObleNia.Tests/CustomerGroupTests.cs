/*
 * Checks listing, creating, updating and deleting customer groups through both the fluent builders
 * reached from client.Customers().Groups() and the typed Customers service underneath. Each test
 * starts a fresh server and disposes the client at the end. Groups come back in creation order,
 * which the paging asserts rely on.
 */
using ObleNia.Exceptions;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Tests;

public class CustomerGroupTests
{
    [Fact]
    public async Task List_customer_groups_page_by_page()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var customers = client.GetUnderlyingClient().Customers;
        var vip = await customers.CreateGroupAsync(new CustomerGroupRequest { Name = "VIP" });
        await customers.CreateGroupAsync(new CustomerGroupRequest { Name = "Wholesale" });
        await customers.CreateGroupAsync(new CustomerGroupRequest { Name = "Staff" });
        // Linking one customer to VIP is what gives that group a CustomerCount of 1 in the
        // listing.
        await customers.CreateAsync(new CustomerRequest
        {
            FirstName = "Ana", LastName = "Haddad", Email = "ana@shop.test", Phone = "0501234567",
            Status = "active", Type = "vip", GroupIds = [vip.Id]
        });

        var first = await client.Customers().Groups().List().Take(2).ExecuteAsync();
        var second = await customers.GetGroupsAsync(page: 2, limit: 2);

        // Count is the total across pages, 3, while Data holds only the two items of this page.
        Assert.Equal(3, first.Count);
        // A missing CustomerCount would show as -1 here, and Wholesale's 0 shows the count is sent
        // even when no customer belongs.
        Assert.Equal([("VIP", 1), ("Wholesale", 0)], first.Data.Select(g => (g.Name, g.CustomerCount ?? -1)));
        Assert.Equal("Staff", Assert.Single(second.Data).Name);
        // Take(0) throws as soon as it is called, before any request is made.
        Assert.Throws<ArgumentOutOfRangeException>(() => client.Customers().Groups().List().Take(0));
    }

    [Fact]
    public async Task Create_customer_groups()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();

        var vip = await client.Customers().Groups().Create().WithName(" VIP ").WithDescription("Top buyers").ExecuteAsync();
        var staff = await client.GetUnderlyingClient().Customers.CreateGroupAsync(new CustomerGroupRequest { Name = "Staff" });

        Assert.Matches("^[a-z0-9]{10,24}$", vip.Id);
        // The name is trimmed, and a group created without a description gets an empty string
        // rather than null.
        Assert.Equal(("VIP", "Top buyers", ""), (vip.Name, vip.Description, staff.Description));
        // Names clash regardless of case, so vip conflicts with VIP.
        await Assert.ThrowsAsync<CalrezoConflictException>(() => client.Customers().Groups().Create().WithName("vip").ExecuteAsync());
        // A builder with no name fails with InvalidOperationException, and the count of 2 below
        // shows nothing was stored.
        await Assert.ThrowsAsync<InvalidOperationException>(() => client.Customers().Groups().Create().WithDescription("no name").ExecuteAsync());
        Assert.Equal(2, (await client.Customers().Groups().List().ExecuteAsync()).Count);
    }

    [Fact]
    public async Task Update_customer_groups()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var customers = client.GetUnderlyingClient().Customers;
        var vip = await customers.CreateGroupAsync(new CustomerGroupRequest { Name = "VIP", Description = "Top buyers" });
        var staff = await customers.CreateGroupAsync(new CustomerGroupRequest { Name = "Staff" });

        var gold = await client.Customers().Groups().Update(vip.Id).WithName("Gold").ExecuteAsync();
        await customers.UpdateGroupAsync(staff.Id, new CustomerGroupRequest { Name = "Employees", Description = "Shop staff" });

        // Updating with a name only clears the old description to an empty string, so an update
        // replaces both fields.
        Assert.Equal(("Gold", ""), (gold.Name, gold.Description));
        var stored = (await customers.GetGroupsAsync()).Data;
        Assert.Equal([("Gold", ""), ("Employees", "Shop staff")], stored.Select(g => (g.Name, g.Description)));
        // The fluent update needs a name, so an update that sets only the description is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => client.Customers().Groups().Update(vip.Id).WithDescription("x").ExecuteAsync());
        // An id like grp-1, unlike the generated ones, is refused with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => customers.UpdateGroupAsync("grp-1", new CustomerGroupRequest { Name = "X" }));
    }

    [Fact]
    public async Task Delete_customer_groups()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var customers = client.GetUnderlyingClient().Customers;
        var vip = await customers.CreateGroupAsync(new CustomerGroupRequest { Name = "VIP" });
        var staff = await customers.CreateGroupAsync(new CustomerGroupRequest { Name = "Staff" });
        var wholesale = await customers.CreateGroupAsync(new CustomerGroupRequest { Name = "Wholesale" });

        Assert.True(await client.Customers().Groups().Delete(vip.Id).ExecuteAsync());
        await customers.DeleteGroupAsync(staff.Id);

        Assert.Equal(wholesale.Id, Assert.Single((await customers.GetGroupsAsync()).Data).Id);
        // A second delete of the same group reports not found.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Customers().Groups().Delete(vip.Id).ExecuteAsync());
    }
}
