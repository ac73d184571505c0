/*
 * Exercises the customer API through the fluent builders from client.Customers() and the typed
 * Customers service, each test on a fresh server with its client disposed at the end. Inputs are
 * normalised on the way in, so later lookups and asserts compare trimmed, lower-cased emails and
 * phone numbers stripped of spaces, dashes and brackets. Listing, paging, enumeration across
 * pages, stream processing, search, lookup and bulk creation are all checked against customers
 * created in a known order. Each kind of failure is tied to its exception type.
 */
using System.Text.Json;
using ObleNia.Client;
using ObleNia.Exceptions;
using ObleNia.Models;
using ObleNia.Services;

namespace ObleNia.Tests;

public class CustomerTests
{
    /// <summary>
    /// Every customer made here shares one fixed last name and defaults to type individual, which
    /// the search and filter tests count on.
    /// </summary>
    private static Task<Customer> Create(CalrezoClient client, string first, string email, string phone, string type = "individual") =>
        client.Customers().Create().WithName(first, "Haddad").WithEmail(email).WithPhone(phone).AsType(type).ExecuteAsync();

    [Fact]
    public async Task Create_a_customer_fluently_and_typed()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var customers = client.GetUnderlyingClient().Customers;

        // The spaces and dash in the phone number, the padding around the first name and email,
        // and the capitalised gender are all normalised, as the next asserts show.
        var ana = await client.Customers().Create().WithName(" Ana ", "Haddad").WithEmail(" Ana@Shop.TEST ")
            .WithPhone("+966 50-123 4567").WithBirthdate(new DateTime(1990, 5, 1)).WithGender("Female").AsVip().ExecuteAsync();
        var omar = await customers.CreateAsync(new CustomerRequest
        {
            FirstName = "Omar", LastName = "Saleh", Email = "omar@shop.test", Phone = "0501234567",
            Status = "pending", Type = "corporate", Birthdate = "1985-12-31"
        });

        Assert.Matches("^[a-z0-9]{10,24}$", ana.Id);
        // No status was set, so the stored status defaults to active, and the birthdate is kept as
        // year-month-day text.
        Assert.Equal(("ana@shop.test", "+966501234567", "1990-05-01", "female", "vip", "active"),
            (ana.Email, ana.Phone, ana.Birthdate, ana.Gender, ana.Type, ana.Status));
        Assert.Equal("corporate", (await customers.GetByIdAsync(omar.Id))!.Type);

        // Birthdate text written day first is refused before anything is stored, with a message
        // naming the expected format.
        var wrong = await Assert.ThrowsAsync<CustomerValidationException>(() => customers.CreateAsync(new CustomerRequest
        {
            FirstName = "Lina", LastName = "Saleh", Email = "lina@shop.test", Phone = "0509999999",
            Status = "active", Type = "individual", Birthdate = "31/12/1985"
        }));
        Assert.Contains("Birthdate must be in YYYY-MM-DD format", wrong.Message);
        // The same email with a different phone number still conflicts, so emails are unique.
        await Assert.ThrowsAsync<CalrezoConflictException>(() => Create(client, "Ana", "ana@shop.test", "0501111111"));
        Assert.Equal(2, (await client.Customers().Query().ExecuteAsync()).TotalCount);
    }

    [Fact]
    public async Task Get_a_customer_by_id()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var customers = client.GetUnderlyingClient().Customers;
        var ana = await Create(client, "Ana", "ana@shop.test", "0501234567");
        var omar = await Create(client, "Omar", "omar@shop.test", "0507654321");

        // FullName joins the first and last name with a single space.
        Assert.Equal("Ana Haddad", (await customers.GetByIdAsync(ana.Id))!.FullName);
        Assert.Equal("omar@shop.test", (await customers.GetByIdAsync(omar.Id))!.Email);
        // A well-formed id that matches no customer gives not found. An id of the wrong shape, as
        // on the next line, is refused with ArgumentException instead.
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => customers.GetByIdAsync("abcdefghij12345"));
        await Assert.ThrowsAsync<ArgumentException>(() => customers.GetByIdAsync("cust-1"));
    }

    [Fact]
    public async Task Update_a_customer_fluently_and_typed()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var customers = client.GetUnderlyingClient().Customers;
        var ana = await Create(client, "Ana", "ana@shop.test", "0501234567", "vip");
        var omar = await Create(client, "Omar", "omar@shop.test", "0507654321");

        // The fluent update changes only the phone number and status, and type and email keep
        // their stored values. The typed update below, by contrast, sends every field.
        var updated = await client.Customers().Update(ana.Id).WithPhone("+966 50 123 4567").Deactivate().ExecuteAsync();
        await customers.UpdateAsync(omar.Id, new CustomerRequest
        {
            FirstName = "Omar", LastName = "Saleh", Email = "omar@shop.test", Phone = "0507654321", Status = "banned", Type = "corporate"
        });

        Assert.Equal(("+966501234567", "inactive", "vip", "ana@shop.test"), (updated.Phone, updated.Status, updated.Type, updated.Email));
        var stored = await customers.GetByIdAsync(omar.Id);
        Assert.Equal(("Saleh", "banned", "corporate"), (stored!.LastName, stored.Status, stored.Type));
        // A type outside the accepted set, here reseller, fails validation.
        await Assert.ThrowsAsync<CustomerValidationException>(() => customers.UpdateAsync(omar.Id, new CustomerRequest
        {
            FirstName = "Omar", LastName = "Saleh", Email = "omar@shop.test", Phone = "0507654321", Status = "active", Type = "reseller"
        }));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Customers().Update("abcdefghij12345").Activate().ExecuteAsync());
    }

    [Fact]
    public async Task Delete_customers()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var customers = client.GetUnderlyingClient().Customers;
        var ana = await Create(client, "Ana", "ana@shop.test", "0501234567");
        var omar = await Create(client, "Omar", "omar@shop.test", "0507654321");
        var lina = await Create(client, "Lina", "lina@shop.test", "0509999999");

        Assert.True(await client.Customers().Delete(ana.Id).ExecuteAsync());
        await customers.DeleteAsync(omar.Id);

        var left = await client.Customers().Query().ExecuteAsync();
        Assert.Equal(lina.Id, Assert.Single(left.Data).Id);
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => customers.DeleteAsync(ana.Id));
    }

    [Fact]
    public async Task List_customers_with_filters_and_pages()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        await Create(client, "Ana", "ana@shop.test", "0501234567", "vip");
        await Create(client, "Omar", "omar@shop.test", "0507654321", "corporate");
        await Create(client, "Lina", "lina@shop.test", "0509999999", "vip");
        await client.Customers().Create().WithName("Sami", "Nour").WithEmail("sami@shop.test").WithPhone("0508888888")
            .AsVip().WithStatus("inactive").ExecuteAsync();

        // Of the four customers, three are vip and one of those is inactive, so the two filters
        // together leave two, in creation order.
        var vipActive = await client.Customers().Query().VipOnly().ActiveOnly().ExecuteAsync();
        // Four customers at three per page give TotalPages 2, and page 2 holds the single
        // remaining customer with HasNext false.
        var firstPage = await client.Customers().Query().Take(3).ExecuteAsync();
        var lastPage = await client.Customers().Query().Page(2).Take(3).ExecuteAsync();
        var search = await client.Customers().Query().SearchFor("omar").CorporateOnly().ExecuteAsync();

        Assert.Equal(["Ana", "Lina"], vipActive.Data.Select(c => c.FirstName));
        Assert.Equal((3, 4, true, 2), (firstPage.Data.Count, firstPage.TotalCount, firstPage.HasNext, firstPage.TotalPages));
        Assert.Equal(("Sami", false), (Assert.Single(lastPage.Data).FirstName, lastPage.HasNext));
        Assert.Equal("Omar", Assert.Single(search.Data).FirstName);
        // Page(0) throws as soon as it is called, since pages start at 1.
        Assert.Throws<ArgumentOutOfRangeException>(() => client.Customers().Query().Page(0));
    }

    [Fact]
    public async Task Enumerate_every_customer_across_pages()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        for (var i = 0; i < 5; i++)
        {
            await Create(client, $"Guest{i}", $"guest{i}@shop.test", $"050000000{i}", i % 2 == 0 ? "vip" : "individual");
        }

        var all = new List<Customer>();
        // Five customers at two per page take three requests, and the five distinct ids show no
        // customer is skipped or repeated at page edges.
        await foreach (var customer in client.GetUnderlyingClient().Customers.ListAllAsync(new CustomerListRequest { Limit = 2 }))
        {
            all.Add(customer);
        }

        var vips = new List<Customer>();
        // Customers at even indexes are created as vip, so the filter yields Guest0, Guest2 and
        // Guest4 one page at a time.
        await foreach (var customer in client.GetUnderlyingClient().Customers.ListAllAsync(new CustomerListRequest { Limit = 1, Type = "vip" }))
        {
            vips.Add(customer);
        }

        // The handler answers page 1 with one customer and has_next true, and every other request
        // with a 500.
        using var failing = await ErrorHandlingTests.ClientOverAsync(r => r.RequestUri!.Query.Contains("page=1")
            ? AnsweringHandler.Reply(200, """{"data":[{"id":"abcdefghij","first_name":"Ana","last_name":"Haddad","organization_id":"o1"}],"page":1,"limit":1,"has_next":true}""")
            : AnsweringHandler.Reply(500, ""));
        var beforeFailure = new List<Customer>();
        // Customers are yielded as each page arrives, so the first one is already collected when
        // the request for page 2 fails.
        await Assert.ThrowsAsync<CalrezoServerException>(async () =>
        {
            await foreach (var customer in failing.Customers.ListAllAsync(new CustomerListRequest { Limit = 1 }))
            {
                beforeFailure.Add(customer);
            }
        });

        Assert.Equal(5, all.Select(c => c.Id).Distinct().Count());
        Assert.Equal(["Guest0", "Guest2", "Guest4"], vips.Select(c => c.FirstName));
        Assert.Equal("Ana", Assert.Single(beforeFailure).FirstName);
    }

    [Fact]
    public async Task Stream_process_customers()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        for (var i = 0; i < 4; i++)
        {
            await Create(client, $"Guest{i}", $"guest{i}@shop.test", $"050000000{i}", i == 3 ? "corporate" : "vip");
        }

        var seen = new System.Collections.Concurrent.ConcurrentBag<string>();
        // Guest3 is corporate and Where excludes Guest0, which leaves Guest1 and Guest2. A
        // concurrent bag is used because two items may be processed at once.
        var result = await client.Customers().Stream().OfType("vip").ActiveOnly().Where(c => c.FirstName != "Guest0")
            .Process(c => c.FirstName == "Guest2" ? throw new InvalidOperationException("mail bounced") : Task.CompletedTask)
            .Process(c => { seen.Add(c.FirstName); return Task.CompletedTask; })
            .WithConcurrency(2).ProcessAllAsync();

        // Only Guest1 passes every step, so one success and one error are reported, with the
        // failing customer kept on the error entry.
        Assert.Equal((1, 1), (result.SuccessCount, result.ErrorCount));
        Assert.Equal("Guest2", Assert.Single(result.Errors).Item.FirstName);
        Assert.Equal(["Guest1"], seen);
    }

    [Fact]
    public async Task Search_customers_by_structured_criteria()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        await Create(client, "Ana", "ana@shop.test", "0501234567", "vip");
        await Create(client, "Omar", "omar@work.test", "0507654321", "corporate");
        await Create(client, "Lina", "lina@work.test", "0509999999");

        // The query text matches the two work.test emails, and the creation window around the
        // current time takes in every customer made in this test.
        var work = await client.Customers().Search().WithQuery("work.test").WithStatuses("active")
            .WithTypes("corporate", "individual").CreatedBetween(DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddHours(1)).ExecuteAsync();
        // All three customers share the last name, so the lower-case partial first name alone
        // narrows the match to one, with TotalCount 1 and no next page.
        var byName = await client.GetUnderlyingClient().Customers.SearchAsync(new CustomerSearchRequest { FirstName = "an", LastName = "haddad", Limit = 1 });
        // A window that ends a day ago lies before every customer here, so the result is empty.
        var older = await client.Customers().Search().CreatedBetween(DateTime.UtcNow.AddDays(-2), DateTime.UtcNow.AddDays(-1)).ExecuteAsync();

        Assert.Equal(["Omar", "Lina"], work.Data.Select(c => c.FirstName));
        Assert.Equal(("Ana", 1, false), (Assert.Single(byName.Data).FirstName, byName.TotalCount, byName.HasNext));
        Assert.Empty(older.Data);
        // An unknown status is refused with one error that names the bad value.
        var wrong = await Assert.ThrowsAsync<CustomerValidationException>(() => client.Customers().Search().WithStatuses("closed").ExecuteAsync());
        Assert.Contains("closed", wrong.Errors.Single());
    }

    [Fact]
    public async Task Look_up_a_customer_by_email()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var ana = await Create(client, "Ana", "ana@shop.test", "0501234567");
        var omar = await Create(client, "Omar", "omar@shop.test", "0507654321");

        // The email lookup trims its input and ignores case, and it returns null rather than
        // throwing when nothing matches.
        Assert.Equal(ana.Id, (await client.Customers().Lookup().ByEmail(" ANA@Shop.test ").ExecuteAsync())!.Id);
        Assert.Equal(omar.Id, (await client.GetUnderlyingClient().Customers.LookupByEmailAsync("omar@shop.test"))!.Id);
        Assert.Null(await client.Customers().Lookup().ByEmail("nobody@shop.test").ExecuteAsync());
    }

    [Fact]
    public async Task Look_up_a_customer_by_phone()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var ana = await Create(client, "Ana", "ana@shop.test", "+966 50 123 4567");
        var omar = await Create(client, "Omar", "omar@shop.test", "050-765-4321");

        // Brackets, spaces and dashes are ignored, so numbers formatted differently still find the
        // customer stored with the same digits.
        Assert.Equal(ana.Id, (await client.Customers().Lookup().ByPhone("+966 (50) 123-4567").ExecuteAsync())!.Id);
        Assert.Equal(omar.Id, (await client.GetUnderlyingClient().Customers.LookupByPhoneAsync("0507654321"))!.Id);
        Assert.Null(await client.Customers().Lookup().ByPhone("+966 50 000 0000").ExecuteAsync());
    }

    [Fact]
    public async Task Bulk_create_customers()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;

        // The items use PascalCase property names, and the created customer's fields checked below
        // show they are still read.
        var reply = await api.PostCustomersBulkAsync(new
        {
            Customers = new object[]
            {
                new { FirstName = "Ana", LastName = "Haddad", Email = "ana@shop.test", Phone = "0501234567" },
                new { FirstName = "Omar", LastName = "Saleh", Email = "omar@shop.test", Phone = "0507654321", Type = "vip" },
                new { FirstName = "Ana", LastName = "Copy", Email = "ana@shop.test", Phone = "0501234567" }
            }
        });

        // The third item reuses the first one's email, so it alone fails and is reported with
        // status 409, while the other two are created.
        Assert.Equal((2, 1), (reply.GetProperty("created").GetInt32(), reply.GetProperty("failed").GetInt32()));
        Assert.Equal(409, reply.GetProperty("errors")[0].GetProperty("status").GetInt32());
        var omar = await client.Customers().Lookup().ByEmail("omar@shop.test").ExecuteAsync();
        Assert.Equal(("Saleh", "vip"), (omar!.LastName, omar.Type));
        Assert.Equal(2, (await client.Customers().Query().ExecuteAsync()).TotalCount);
    }
}
