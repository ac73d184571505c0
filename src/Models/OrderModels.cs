/*
 * Plain data types for the order endpoints, with init-only properties and no behaviour of their
 * own. OrderListRequest, OrderStatusUpdate and OrderChangesRequest carry what a caller sends,
 * while the other classes hold what comes back. CanonicalOrder is built from nested objects, and
 * most of them default to new instances and empty strings, so a caller can read fields like
 * Fulfillment.Receiver.Name without null checks. OrderChangesPage groups OrderEvent items under a
 * cursor, and each event may carry a CanonicalOrder snapshot. CanonicalOrderList pairs orders with
 * CanonicalOrderPagination.
 */
namespace ObleNia.Models;

using System.Text.Json.Serialization;

// ---- SDK-level types: simple DTOs mirroring the pre-v0.4 responses so the
//      adapter's public methods keep their signatures with no app changes. ----

/// <summary>GET /orders/list query parameters.</summary>
public record OrderListRequest
{
    /// <summary>
    /// Page starts at 1 and Limit at 50 when the caller sets nothing. Nothing here checks their
    /// range, so zero or negative values are kept as given.
    /// </summary>
    public int Page { get; init; } = 1;
    public int Limit { get; init; } = 50;
    public string? Status { get; init; }
    public string? PaymentStatus { get; init; }
    public string? FulfillmentStatus { get; init; }
    public string? Source { get; init; }
    public string? CustomerEmail { get; init; }
    public string? From { get; init; }
    public string? To { get; init; }
    public string? Search { get; init; }
    public string? ExternalOrderId { get; init; }
    /// <summary>
    /// The default sort string is kept unless the caller replaces it in an initializer.
    /// </summary>
    public string Sort { get; init; } = "-created";

    /// <summary>Optional min/max order total and currency filters.</summary>
    public double? MinAmount { get; init; }
    /// <summary>
    /// Both bounds are nullable, so "no bound" stays distinct from a bound of zero. Nothing here
    /// checks that MinAmount is not above MaxAmount.
    /// </summary>
    public double? MaxAmount { get; init; }
    public string? Currency { get; init; }
}

public sealed class OrderListResponse
{
    /// <summary>
    /// Because of the required modifier, the compiler rejects any object initializer that leaves
    /// out Orders or Pagination.
    /// </summary>
    public required List<OrderResponse> Orders { get; init; }
    public required PaginationMeta Pagination { get; init; }
    /// <summary>
    /// Meta is nullable and untyped, so callers must null-check it and cast its values themselves.
    /// </summary>
    public Dictionary<string, object>? Meta { get; init; }
}

public sealed class OrderCreateResponse
{
    public required OrderCreateData Data { get; init; }
    public required string Message { get; init; }
    /// <summary>
    /// Success is a plain bool, so it reads as false when it is never set.
    /// </summary>
    public bool Success { get; init; }
    public string? Timestamp { get; init; }
}

public sealed class OrderCreateData
{
    public required string Id { get; init; }
    public string? OrderNumber { get; init; }
}

public sealed class OrderUpdateResponse
{
    public required OrderUpdateData Data { get; init; }
    public required string Message { get; init; }
    public bool Success { get; init; }
    public string? Timestamp { get; init; }
}

public sealed class OrderUpdateData
{
    public required string Id { get; init; }
    /// <summary>
    /// Updated is typed as object, so its shape is not fixed by this model.
    /// </summary>
    public object? Updated { get; init; }
}

/// <summary>v0.4 writable shape: every field optional, only these four accepted.</summary>
public sealed class OrderStatusUpdate
{
    /// <summary>
    /// A null field means "not supplied", which is kept apart from an empty string.
    /// </summary>
    public string? OrderStatus { get; init; }
    public string? PaymentStatus { get; init; }
    public string? FulfillmentStatus { get; init; }
    public string? Notes { get; init; }
}

// ---- Canonical Commerce Protocol 1.0 ---------------------------------------

public sealed class OrderChannel
{
    /// <summary>
    /// Every string defaults to empty and Kind defaults to "unknown", so reads never return null.
    /// </summary>
    public string AppSlug { get; init; } = "";
    public string AppName { get; init; } = "";
    public string Family { get; init; } = "";
    public string Kind { get; init; } = "unknown";
    public string InstallId { get; init; } = "";
    public string Account { get; init; } = "";
    public string Source { get; init; } = "";
}

public sealed class OrderExternal
{
    public string OrderId { get; init; } = "";
    public string Reference { get; init; } = "";
    public string Code { get; init; } = "";
    public string PlacedAt { get; init; } = "";
}

public sealed class OrderPayment
{
    /// <summary>
    /// Status defaults to "unknown" while StatusRaw defaults to empty. Nothing here ties the two
    /// strings together.
    /// </summary>
    public string Status { get; init; } = "unknown";
    public string StatusRaw { get; init; } = "";
    public string Method { get; init; } = "";
}

public sealed class OrderPerson
{
    public string Name { get; init; } = "";
    public string Phone { get; init; } = "";
    public string Email { get; init; } = "";
}

public sealed class OrderFulfillment
{
    public string Method { get; init; } = "unknown";
    public string MethodRaw { get; init; } = "";
    public string Status { get; init; } = "unknown";
    public string StatusRaw { get; init; } = "";
    public bool IsPreorder { get; init; }
    public string BranchId { get; init; } = "";
    public string BranchReference { get; init; } = "";
    public string StoreName { get; init; } = "";
    /// <summary>
    /// ShippingAddress is the one nullable nested member of this class, so it needs a null check,
    /// unlike Receiver.
    /// </summary>
    public Dictionary<string, object?>? ShippingAddress { get; init; }
    /// <summary>
    /// Receiver defaults to a new OrderPerson, so Receiver.Phone reads "" rather than throwing.
    /// </summary>
    public OrderPerson Receiver { get; init; } = new();
    public string PromisedFor { get; init; } = "";
    public object? DispatchRouting { get; init; }
    public object? Shipping { get; init; }
}

public sealed class OrderAmounts
{
    public string Currency { get; init; } = "";
    public double Subtotal { get; init; }
    public double Discounts { get; init; }
    public double Vat { get; init; }
    public double DeliveryFee { get; init; }
    public double ServiceFee { get; init; }
    /// <summary>
    /// Total is stored on its own, and nothing here requires it to equal Subtotal minus Discounts
    /// plus the fees and Vat.
    /// </summary>
    public double Total { get; init; }
}

public sealed class OrderLine
{
    public string ProductId { get; init; } = "";
    public string SkuId { get; init; } = "";
    public string Name { get; init; } = "";
    /// <summary>
    /// Quantity is a double, so fractional amounts fit. Total is not computed from the other
    /// fields, so 2 × 3.5 need not equal the stored Total.
    /// </summary>
    public double Quantity { get; init; }
    public double UnitPrice { get; init; }
    public double Total { get; init; }
}

public sealed class CanonicalOrder
{
    public string Id { get; init; } = "";
    public string OrganizationId { get; init; } = "";
    public OrderChannel Channel { get; init; } = new();
    public OrderExternal External { get; init; } = new();
    public string Status { get; init; } = "unknown";
    public string StatusRaw { get; init; } = "";
    public OrderPayment Payment { get; init; } = new();
    public OrderFulfillment Fulfillment { get; init; } = new();
    public OrderPerson Customer { get; init; } = new();
    public OrderAmounts Amounts { get; init; } = new();
    public List<OrderLine> Lines { get; init; } = new();
    /// <summary>
    /// Skus is a separate list, and nothing here derives it from Lines.
    /// </summary>
    public List<string> Skus { get; init; } = new();
    public string Comment { get; init; } = "";
    public string CreatedAt { get; init; } = "";
    public string UpdatedAt { get; init; } = "";

    /// <summary>
    /// The untyped raw body of this order as the API returned it.
    /// Serialized with the rest of the order.
    /// </summary>
    public object? Raw { get; init; }
}

public sealed class OrderEvent
{
    public string SpecVersion { get; init; } = "";
    public string Id { get; init; } = "";
    public string Type { get; init; } = "";
    public string OccurredAt { get; init; } = "";
    public string OrganizationId { get; init; } = "";
    public string Cursor { get; init; } = "";
    public string OrderId { get; init; } = "";
    public string Change { get; init; } = "";
    /// <summary>
    /// The From/To pairs are nullable, unlike the other strings, so an absent transition stays null
    /// rather than "".
    /// </summary>
    public string? StatusFrom { get; init; }
    public string? StatusTo { get; init; }
    public string? PaymentStatusFrom { get; init; }
    public string? PaymentStatusTo { get; init; }
    public List<string> ChangedFields { get; init; } = new();
    /// <summary>
    /// Order is nullable because an event may arrive without an order snapshot.
    /// </summary>
    public CanonicalOrder? Order { get; init; }
}

public sealed class OrderChangesPage
{
    public string SpecVersion { get; init; } = "";
    public string OrganizationId { get; init; } = "";
    public string Cursor { get; init; } = "";
    public bool HasMore { get; init; }
    /// <summary>
    /// PollAfterMs defaults to 1000, which is one second, when it is not set.
    /// </summary>
    public int PollAfterMs { get; init; } = 1000;
    public List<OrderEvent> Changes { get; init; } = new();

    /// <summary>True when the server answered 304 Not Modified (no new event).</summary>
    [JsonIgnore]
    public bool NotModified { get; init; }
}

public sealed class OrderChangesRequest
{
    /// <summary>
    /// Cursor and Since are both optional, and nothing here stops a caller from setting both.
    /// </summary>
    public string? Cursor { get; init; }
    public string? Since { get; init; }
    public int? Limit { get; init; }
    public string? Include { get; init; }
    /// <summary>Opt-in resource wait: hold the request open up to this many seconds
    /// for the next event.</summary>
    public int? WaitSeconds { get; init; }
}

public sealed class CanonicalOrderPagination
{
    /// <summary>
    /// Page defaults to 1, while the counts default to 0 and the flags to false.
    /// </summary>
    public int Page { get; init; } = 1;
    public int PerPage { get; init; }
    public int TotalItems { get; init; }
    public int TotalPages { get; init; }
    public bool HasNext { get; init; }
    public bool HasPrev { get; init; }
}

public sealed class CanonicalOrderList
{
    public string SpecVersion { get; init; } = "";
    public string OrganizationId { get; init; } = "";
    public List<CanonicalOrder> Orders { get; init; } = new();
    public CanonicalOrderPagination Pagination { get; init; } = new();
}

/// <summary>Internal GET/POST /orders/{id} response envelope ({ "order": ... }); not part of the public adapter surface.</summary>
internal sealed class CanonicalOrderEnvelope
{
    /// <summary>
    /// Order is nullable, so an envelope without an order yields null.
    /// </summary>
    public CanonicalOrder? Order { get; init; }
}
