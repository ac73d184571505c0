// Stand-in API server: Customers endpoints.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace CalrezoApi;

public static class Customers
{
    public static void Map(WebApplication app, Store store)
    {
        var customers = store.Table("customers");
        var addresses = store.Table("addresses");
        var groups = store.Table("customer_groups");

        app.MapGet("/api/v1/customers", (HttpRequest request) =>
        {
            var (page, limit) = Api.Paging(request);
            string? search = request.Query["search"], status = request.Query["status"], type = request.Query["type"];
            lock (store.Gate)
            {
                var rows = customers.Where(c =>
                    (search == null || new[] { "first_name", "last_name", "email", "phone" }.Any(f => Has(c, f, search))) &&
                    (status == null || Api.Str(c, "status") == status) &&
                    (type == null || Api.Str(c, "type") == type)).ToList();
                return Api.DataPage(rows, page, limit);
            }
        });

        app.MapPost("/api/v1/customers", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var (row, error) = Add(customers, body);
                return error ?? Api.Json(Api.Copy(row!), 201);
            }
        });

        app.MapPost("/api/v1/customers/bulk", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            if (body["customers"] is not JsonArray items)
            {
                return Api.Invalid("customers", "customers must be an array");
            }

            var created = new JsonArray();
            var errors = new JsonArray();
            lock (store.Gate)
            {
                for (var i = 0; i < items.Count; i++)
                {
                    var (row, error) = Add(customers, items[i] as JsonObject ?? []);
                    if (row != null) created.Add(Api.Copy(row));
                    else errors.Add(new JsonObject { ["index"] = i, ["status"] = ((IStatusCodeHttpResult)error!).StatusCode });
                }
            }

            return Api.Json(new JsonObject { ["created"] = created.Count, ["failed"] = errors.Count, ["data"] = created, ["errors"] = errors });
        });

        app.MapGet("/api/v1/customers/lookup", (HttpRequest request) =>
        {
            string? email = request.Query["email"], phone = request.Query["phone"];
            if (email == null && phone == null)
            {
                return Api.Invalid("email", "email or phone is required");
            }

            lock (store.Gate)
            {
                var row = customers.FirstOrDefault(c =>
                    (email == null || string.Equals(Api.Str(c, "email"), email, StringComparison.OrdinalIgnoreCase)) &&
                    (phone == null || Digits(Api.Str(c, "phone")) == Digits(phone)));
                return row == null ? Api.NotFound("customer", email ?? phone!) : Api.Json(Api.Copy(row));
            }
        });

        app.MapPost("/api/v1/customers/search", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            var query = Api.Str(body, "query");
            var statuses = (body["status"] as JsonArray)?.Select(s => s!.ToString().ToLowerInvariant()).ToList();
            var types = (body["type"] as JsonArray)?.Select(s => s!.ToString().ToLowerInvariant()).ToList();
            var from = Date(Api.Str(body, "created_from"));
            var to = Date(Api.Str(body, "created_to"));
            var page = body["page"]?.GetValue<int>() is > 0 and var p ? p : 1;
            var limit = body["limit"]?.GetValue<int>() is > 0 and var l ? l : 50;
            lock (store.Gate)
            {
                var rows = customers.Where(c =>
                    (query == null || new[] { "first_name", "last_name", "email", "phone" }.Any(f => Has(c, f, query))) &&
                    new[] { "first_name", "last_name", "email", "phone" }.All(f => Api.Str(body, f) is not { } v || Has(c, f, v)) &&
                    (statuses == null || statuses.Contains(Api.Str(c, "status") ?? "")) &&
                    (types == null || types.Contains(Api.Str(c, "type") ?? "")) &&
                    (from == null || Date(Api.Str(c, "created")) >= from) &&
                    (to == null || Date(Api.Str(c, "created")) <= to)).ToList();
                return Api.DataPage(rows, page, limit);
            }
        });

        app.MapGet("/api/v1/customers/{id}", (string id) =>
        {
            lock (store.Gate)
            {
                var row = customers.FirstOrDefault(c => Api.Str(c, "id") == id);
                return row == null ? Api.NotFound("customer", id) : Api.Json(Api.Copy(row));
            }
        });

        app.MapPut("/api/v1/customers/{id}", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = customers.FirstOrDefault(c => Api.Str(c, "id") == id);
                if (row == null)
                {
                    return Api.NotFound("customer", id);
                }

                var email = Api.Str(body, "email");
                if (!string.IsNullOrEmpty(email) && customers.Any(c => c != row && string.Equals(Api.Str(c, "email"), email, StringComparison.OrdinalIgnoreCase)))
                {
                    return Api.Conflict("customer", email);
                }

                Api.Merge(row, body, "id", "organization_id", "created", "updated");
                row["updated"] = Api.Now();
                return Api.Json(Api.Copy(row));
            }
        });

        app.MapDelete("/api/v1/customers/{id}", (string id) =>
        {
            lock (store.Gate)
            {
                if (customers.RemoveAll(c => Api.Str(c, "id") == id) == 0)
                {
                    return Api.NotFound("customer", id);
                }

                addresses.RemoveAll(a => Api.Str(a, "customer_id") == id);
                return Results.NoContent();
            }
        });

        app.MapGet("/api/v1/customers/{id}/addresses", (string id) =>
        {
            lock (store.Gate)
            {
                return customers.Any(c => Api.Str(c, "id") == id)
                    ? Api.Json(new JsonArray(addresses.Where(a => Api.Str(a, "customer_id") == id).Select(a => (JsonNode)Api.Copy(a)).ToArray()))
                    : Api.NotFound("customer", id);
            }
        });

        app.MapPost("/api/v1/customers/{id}/addresses", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                if (!customers.Any(c => Api.Str(c, "id") == id))
                {
                    return Api.NotFound("customer", id);
                }

                var row = new JsonObject { ["id"] = Api.NewId(), ["customer_id"] = id, ["is_default"] = false, ["created"] = Api.Now() };
                return SaveAddress(addresses, row, body, isNew: true);
            }
        });

        app.MapPut("/api/v1/customers/{id}/addresses/{addressId}", async (string id, string addressId, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = addresses.FirstOrDefault(a => Api.Str(a, "customer_id") == id && Api.Str(a, "id") == addressId);
                return row == null ? Api.NotFound("address", addressId) : SaveAddress(addresses, row, body, isNew: false);
            }
        });

        app.MapDelete("/api/v1/customers/{id}/addresses/{addressId}", (string id, string addressId) =>
        {
            lock (store.Gate)
            {
                return addresses.RemoveAll(a => Api.Str(a, "customer_id") == id && Api.Str(a, "id") == addressId) == 0
                    ? Api.NotFound("address", addressId)
                    : Results.NoContent();
            }
        });

        app.MapGet("/api/v1/customer-groups", (HttpRequest request) =>
        {
            var (page, limit) = Api.Paging(request, 50);
            lock (store.Gate)
            {
                var data = new JsonArray(groups.Skip((page - 1) * limit).Take(limit).Select(g => (JsonNode)Group(g, customers)).ToArray());
                return Api.Json(new JsonObject { ["data"] = data, ["count"] = groups.Count, ["page"] = page, ["limit"] = limit });
            }
        });

        app.MapPost("/api/v1/customer-groups", async (HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = new JsonObject { ["id"] = Api.NewId(), ["created"] = Api.Now() };
                return SaveGroup(groups, customers, row, body, isNew: true);
            }
        });

        app.MapPut("/api/v1/customer-groups/{id}", async (string id, HttpRequest request) =>
        {
            var body = await Api.Body(request);
            lock (store.Gate)
            {
                var row = groups.FirstOrDefault(g => Api.Str(g, "id") == id);
                return row == null ? Api.NotFound("customer_group", id) : SaveGroup(groups, customers, row, body, isNew: false);
            }
        });

        app.MapDelete("/api/v1/customer-groups/{id}", (string id) =>
        {
            lock (store.Gate)
            {
                if (groups.RemoveAll(g => Api.Str(g, "id") == id) == 0)
                {
                    return Api.NotFound("customer_group", id);
                }

                foreach (var ids in customers.Select(c => c["group_ids"]).OfType<JsonArray>())
                {
                    foreach (var gone in ids.Where(g => g?.ToString() == id).ToList()) ids.Remove(gone);
                }

                return Results.NoContent();
            }
        });
    }

    /// <summary>Adds a customer from a request body: names required, email unique, status and type defaulted.</summary>
    private static (JsonObject? Row, IResult? Error) Add(List<JsonObject> customers, JsonObject body)
    {
        foreach (var field in new[] { "first_name", "last_name" })
        {
            if (string.IsNullOrWhiteSpace(Api.Str(body, field)))
            {
                return (null, Api.Invalid(field, $"{field} is required"));
            }
        }

        var email = Api.Str(body, "email") ?? "";
        if (email != "" && customers.Any(c => string.Equals(Api.Str(c, "email"), email, StringComparison.OrdinalIgnoreCase)))
        {
            return (null, Api.Conflict("customer", email));
        }

        var row = new JsonObject
        {
            ["id"] = Api.NewId(), ["organization_id"] = "org-1", ["email"] = "", ["phone"] = "",
            ["status"] = "active", ["type"] = "individual"
        };
        Api.Merge(row, body, "id", "organization_id", "created", "updated");
        row["created"] = Api.Now();
        row["updated"] = Api.Now();
        customers.Add(row);
        return (row, null);
    }

    /// <summary>Writes an address; a default address takes the default from its customer's others.</summary>
    private static IResult SaveAddress(List<JsonObject> addresses, JsonObject row, JsonObject body, bool isNew)
    {
        foreach (var field in new[] { "label", "address_line1", "city", "state" })
        {
            if (string.IsNullOrWhiteSpace(Api.Str(body, field)))
            {
                return Api.Invalid(field, $"{field} is required");
            }
        }

        if (!Regex.IsMatch(Api.Str(body, "country") ?? "", "^[A-Z]{2}$"))
        {
            return Api.Invalid("country", "country must be a 2-letter ISO code");
        }

        Api.Merge(row, body, "id", "customer_id", "created", "updated");
        row["updated"] = Api.Now();
        if (isNew) addresses.Add(row);
        if (row["is_default"]?.GetValue<bool>() == true)
        {
            foreach (var other in addresses.Where(a => a != row && Api.Str(a, "customer_id") == Api.Str(row, "customer_id")))
            {
                other["is_default"] = false;
            }
        }

        return Api.Json(Api.Copy(row), isNew ? 201 : 200);
    }

    /// <summary>Writes a group: name required and unique.</summary>
    private static IResult SaveGroup(List<JsonObject> groups, List<JsonObject> customers, JsonObject row, JsonObject body, bool isNew)
    {
        var name = Api.Str(body, "name");
        if (string.IsNullOrWhiteSpace(name))
        {
            return Api.Invalid("name", "name is required");
        }

        if (groups.Any(g => g != row && string.Equals(Api.Str(g, "name"), name, StringComparison.OrdinalIgnoreCase)))
        {
            return Api.Conflict("customer_group", name);
        }

        row["name"] = name;
        row["description"] = Api.Str(body, "description") ?? "";
        row["updated"] = Api.Now();
        if (isNew) groups.Add(row);
        return Api.Json(Group(row, customers), isNew ? 201 : 200);
    }

    /// <summary>A group as returned, with the number of customers in it.</summary>
    private static JsonObject Group(JsonObject row, List<JsonObject> customers)
    {
        var group = Api.Copy(row);
        group["customer_count"] = customers.Count(c => c["group_ids"] is JsonArray ids && ids.Any(g => g?.ToString() == Api.Str(row, "id")));
        return group;
    }

    private static bool Has(JsonObject row, string field, string text) =>
        Api.Str(row, field)?.Contains(text, StringComparison.OrdinalIgnoreCase) == true;

    private static string Digits(string? phone) => Regex.Replace(phone ?? "", @"[^\d+]", "");

    private static DateTime? Date(string? text) =>
        DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d : null;
}
