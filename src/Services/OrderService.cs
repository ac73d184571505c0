/*
 * Wraps the order endpoints of an HTTP API. Each public method checks its arguments, builds a path
 * and query string, and hands the request to the shared client, which executes it and deserializes
 * the reply. GetByIdAsync and ListAsync read a raw JsonElement and map it through OrderWire; the
 * other calls deserialize straight into their response type. GetChangesAsync makes one conditional
 * poll of the change feed. StreamChangesAsync repeats that poll in a loop, carrying the cursor
 * forward from each page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ObleNia.Client;
using ObleNia.Models;

namespace ObleNia.Services;

/// <summary>
/// Orders against the Orders API.
/// </summary>
internal sealed class OrderService : IOrderService
{
    /// <summary>
    /// Builds and sends every request in this class; it is assigned only in the constructor.
    /// </summary>
    private BaseCalrezoClient _client;

    public OrderService(BaseCalrezoClient client)
    {
        _client = client;
    }

    public async Task<OrderCreateResponse> CreateAsync(OrderRequest request, CancellationToken cancellationToken = default)
    {
        // A null request fails here, before any HTTP request is built.
        ArgumentNullException.ThrowIfNull(request);

        var httpRequest = _client.CreateRequest(HttpMethod.Post, "/api/v1/orders", request);
        return await _client.ExecuteRequestAsync<OrderCreateResponse>(httpRequest, cancellationToken);
    }

    public async Task<OrderResponse> GetByIdAsync(string id, CancellationToken cancellationToken = default)
    {
        // A null, empty or whitespace id is rejected before any request is made; every id-based
        // method repeats this check.
        if (string.IsNullOrWhiteSpace(id))
        {
            throw new ArgumentException("Order ID cannot be null or empty", nameof(id));
        }

        // Escaping keeps the whole id inside one path segment, so "a/b" becomes "a%2Fb" instead of
        // adding a segment.
        var httpRequest = _client.CreateRequest(HttpMethod.Get, $"/api/v1/orders/{Uri.EscapeDataString(id)}");
        // Read as a JsonElement so that OrderWire.FromEvent maps the payload, rather than
        // deserializing directly into OrderResponse.
        var element = await _client.ExecuteRequestAsync<JsonElement>(httpRequest, cancellationToken);
        return OrderWire.FromEvent(element);
    }

    /// <summary>
    /// Replaces the full order.
    /// Use <see cref="UpdateStatusAsync"/> for a status change.
    /// </summary>
    public async Task<OrderUpdateResponse> UpdateAsync(string id, OrderRequest request, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(id))
        {
            throw new ArgumentException("Order ID cannot be null or empty", nameof(id));
        }

        ArgumentNullException.ThrowIfNull(request);

        // PUT sends the whole request body to the order's path.
        var httpRequest = _client.CreateRequest(HttpMethod.Put, $"/api/v1/orders/{Uri.EscapeDataString(id)}", request);
        return await _client.ExecuteRequestAsync<OrderUpdateResponse>(httpRequest, cancellationToken);
    }

    /// <summary>
    /// Changes only the order's status.
    /// </summary>
    public async Task<OrderUpdateResponse> UpdateStatusAsync(string id, OrderStatusUpdate update, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(id))
        {
            throw new ArgumentException("Order ID cannot be null or empty", nameof(id));
        }

        ArgumentNullException.ThrowIfNull(update);

        // PATCH goes to the order's status sub-path, and only the update object is sent as the
        // body.
        var httpRequest = _client.CreateRequest(HttpMethod.Patch, $"/api/v1/orders/{Uri.EscapeDataString(id)}/status", update);
        return await _client.ExecuteRequestAsync<OrderUpdateResponse>(httpRequest, cancellationToken);
    }

    public async Task DeleteAsync(string id, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(id))
        {
            throw new ArgumentException("Order ID cannot be null or empty", nameof(id));
        }

        var httpRequest = _client.CreateRequest(HttpMethod.Delete, $"/api/v1/orders/{Uri.EscapeDataString(id)}");
        // No response body is read; completing without an exception is the only result.
        await _client.ExecuteRequestAsync(httpRequest, cancellationToken);
    }

    public async Task<OrderListResponse> ListAsync(OrderListRequest? request = null, CancellationToken cancellationToken = default)
    {
        // A null filter becomes a default one, so page and limit are still sent with their default
        // values.
        request ??= new OrderListRequest();

        var queryString = BuildQueryString(request);
        var httpRequest = _client.CreateRequest(HttpMethod.Get, $"/api/v1/orders{queryString}");
        var element = await _client.ExecuteRequestAsync<JsonElement>(httpRequest, cancellationToken);
        return OrderWire.FromList(element);
    }

    /// <summary>
    /// Canonical shape by default: <paramref name="includeRaw"/> asks for the
    /// store's own payload beside it.
    /// </summary>
    public async Task<CanonicalOrder> GetCanonicalAsync(string id, bool includeRaw = false, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(id))
        {
            throw new ArgumentException("Order ID cannot be null or empty", nameof(id));
        }

        // Both variants always ask for the canonical format; include=raw is added only when
        // requested.
        var query = includeRaw ? "?format=canonical&include=raw" : "?format=canonical";
        var httpRequest = _client.CreateRequest(HttpMethod.Get, $"/api/v1/orders/{Uri.EscapeDataString(id)}{query}");
        var envelope = await _client.ExecuteRequestAsync<CanonicalOrderEnvelope>(httpRequest, cancellationToken);
        // An envelope without an order is turned into an exception rather than returned as null.
        return envelope.Order ?? throw new InvalidOperationException("The canonical order response carried no order");
    }

    /// <summary>
    /// The canonical list, filtered like <see cref="ListAsync"/>.
    /// </summary>
    public async Task<CanonicalOrderList> ListCanonicalAsync(OrderListRequest? request = null, bool includeRaw = false, CancellationToken cancellationToken = default)
    {
        request ??= new OrderListRequest();

        // BuildQueryString always sets page and limit, so its result already starts with "?" and
        // the format parameters can be joined with "&". For example, page 1 and limit 20 give
        // "?page=1&limit=20&format=canonical".
        var query = BuildQueryString(request) + (includeRaw ? "&format=canonical&include=raw" : "&format=canonical");
        var httpRequest = _client.CreateRequest(HttpMethod.Get, $"/api/v1/orders{query}");
        return await _client.ExecuteRequestAsync<CanonicalOrderList>(httpRequest, cancellationToken);
    }

    /// <summary>
    /// One poll of the order event stream — from <paramref name="request"/>'s
    /// cursor, or a point in time when new. An unchanged cursor comes back as
    /// <see cref="OrderChangesPage.NotModified"/>.
    /// </summary>
    public async Task<OrderChangesPage> GetChangesAsync(OrderChangesRequest? request = null, CancellationToken cancellationToken = default)
    {
        request ??= new OrderChangesRequest();

        var query = System.Web.HttpUtility.ParseQueryString(string.Empty);

        // The cursor takes precedence: when both are set, since is dropped and never sent.
        if (!string.IsNullOrWhiteSpace(request.Cursor))
        {
            query["cursor"] = request.Cursor;
        }
        else if (!string.IsNullOrWhiteSpace(request.Since))
        {
            query["since"] = request.Since;
        }

        if (request.Limit.HasValue)
        {
            // Invariant culture keeps the number free of culture-specific formatting.
            query["limit"] = request.Limit.Value.ToString(CultureInfo.InvariantCulture);
        }

        if (!string.IsNullOrWhiteSpace(request.Include))
        {
            query["include"] = request.Include;
        }

        // A single poll stays inside a typical HTTP timeout.
        if (request.WaitSeconds is { } wait and > 0)
        {
            // Waits above 25 are capped, so 60 is sent as 25. Null, zero or negative values send
            // no wait parameter at all.
            query["wait"] = Math.Min(wait, 25).ToString(CultureInfo.InvariantCulture);
        }

        var queryString = query.ToString();
        // With no parameters the path gets no trailing "?".
        var httpRequest = _client.CreateRequest(HttpMethod.Get, $"/api/v1/orders/changes{(string.IsNullOrEmpty(queryString) ? string.Empty : "?" + queryString)}");

        if (!string.IsNullOrWhiteSpace(request.Cursor))
        {
            // The cursor, quoted as an entity tag, lets the server answer "not modified" when
            // nothing has changed since that cursor. TryAddWithoutValidation skips the header's
            // format parsing.
            httpRequest.Headers.TryAddWithoutValidation("If-None-Match", $"\"{request.Cursor}\"");
        }

        // The client reports a not-modified reply separately from the deserialized page, which may
        // then be absent.
        var (notModified, page) = await _client.ExecuteConditionalRequestAsync<OrderChangesPage>(httpRequest, cancellationToken);

        return notModified || page == null
            ? new OrderChangesPage { Cursor = request.Cursor ?? string.Empty, NotModified = notModified }
            : page;
    }

    /// <summary>
    /// A change feed that polls itself — each iteration is one single-poll call
    /// from the latest cursor; the caller ends it by ending enumeration.
    /// </summary>
    public async IAsyncEnumerable<OrderEvent> StreamChangesAsync(string? cursor = null, int waitSeconds = 25, string? include = null, [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // Each pass makes one poll. The loop ends when the token is cancelled or when the caller
        // stops enumerating.
        while (!cancellationToken.IsCancellationRequested)
        {
            var page = await GetChangesAsync(new OrderChangesRequest
            {
                Cursor = cursor,
                WaitSeconds = waitSeconds,
                Include = include,
            }, cancellationToken);

            foreach (var change in page.Changes)
            {
                yield return change;
            }

            // An empty cursor leaves the previous one in place, so a not-modified page does not
            // reset the stream's position.
            if (!string.IsNullOrEmpty(page.Cursor))
            {
                cursor = page.Cursor;
            }

            // Caught up and nothing was waited on: pause ourselves rather than
            // hammer the uncached read.
            if (waitSeconds <= 0 && !page.HasMore && page.Changes.Count == 0) {
                // The delay is at least 1 ms, so a PollAfterMs of 0 still yields a 1 ms pause.
                // Cancelling the token during the delay ends the loop by throwing.
                await Task.Delay(Math.Max(page.PollAfterMs, 1), cancellationToken);
            }
        }
    }

    /// <summary>
    /// Builds the query string from the filter, omitting unset values.
    /// </summary>
    private static string BuildQueryString(OrderListRequest request)
    {
        // An empty, mutable query collection whose ToString produces URL-encoded key=value pairs
        // joined by "&".
        var query = System.Web.HttpUtility.ParseQueryString(string.Empty);

        // Page and limit are always written, even when left at their defaults.
        query["page"] = request.Page.ToString();
        query["limit"] = request.Limit.ToString();

        if (!string.IsNullOrWhiteSpace(request.Status))
        {
            query["status"] = request.Status;
        }

        if (!string.IsNullOrWhiteSpace(request.PaymentStatus))
        {
            query["payment_status"] = request.PaymentStatus;
        }

        if (!string.IsNullOrWhiteSpace(request.FulfillmentStatus))
        {
            query["fulfillment_status"] = request.FulfillmentStatus;
        }

        if (!string.IsNullOrWhiteSpace(request.Source))
        {
            query["source"] = request.Source;
        }

        if (!string.IsNullOrWhiteSpace(request.CustomerEmail))
        {
            query["customer_email"] = request.CustomerEmail;
        }

        if (!string.IsNullOrWhiteSpace(request.From))
        {
            query["from"] = request.From;
        }

        if (!string.IsNullOrWhiteSpace(request.To))
        {
            query["to"] = request.To;
        }

        if (!string.IsNullOrWhiteSpace(request.Search))
        {
            query["search"] = request.Search;
        }

        if (!string.IsNullOrWhiteSpace(request.Sort))
        {
            query["sort"] = request.Sort;
        }

        if (!string.IsNullOrWhiteSpace(request.Currency))
        {
            query["currency"] = request.Currency;
        }

        if (request.MinAmount.HasValue)
        {
            // Invariant culture writes 12.5 as "12.5" rather than "12,5", so the amount parses the
            // same on the server.
            query["min_amount"] = request.MinAmount.Value.ToString(CultureInfo.InvariantCulture);
        }

        if (request.MaxAmount.HasValue)
        {
            query["max_amount"] = request.MaxAmount.Value.ToString(CultureInfo.InvariantCulture);
        }

        var queryString = query.ToString();
        // The "?" is added here, so callers append the result directly to the path.
        return !string.IsNullOrEmpty(queryString) ? "?" + queryString : string.Empty;
    }
}
