/*
 * Describes orders as JSON. OrderRequest is the inbound payload, with defaults filling in
 * statuses, methods, currency and source when keys are omitted. OrderProduct is a line item
 * carried by both request and response. OrderResponse is the read-back shape, with a mandatory Id
 * and timestamps parsed through a custom converter. OrderResponse has no JsonPropertyName
 * attributes, so its keys follow the serializer's naming policy.
 */
using ObleNia.Converters;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

public sealed class OrderProduct
{
    /// <summary>
    /// The required keyword makes Name, ProductId and SkuId mandatory, and System.Text.Json rejects
    /// a payload that lacks them. The Required attribute adds nothing for Price and Quantity, since
    /// a value type is never null. Their Range attributes carry the real limits, Price at least 0
    /// and Quantity at least 1, so a Quantity of 0 fails validation.
    /// </summary>
    [Required, MaxLength(255)] public required string Name { get; init; }
    [Required, Range(0, double.MaxValue)] public double Price { get; init; }
    [Required, MaxLength(255), JsonPropertyName("product_id")] public required string ProductId { get; init; }
    [Required, Range(1, int.MaxValue)] public int Quantity { get; init; }
    [Required, MaxLength(255), JsonPropertyName("sku_id")] public required string SkuId { get; init; }
}

public sealed class OrderRequest
{
    /// <summary>
    /// Omitted keys keep these defaults: OrderStatus and FulfillmentStatus become pending,
    /// FulfillmentMethod delivery, PaymentMethod cash, PaymentStatus pending, Currency SAR and
    /// Source api.
    /// </summary>
    [JsonPropertyName("destination")] public string Destination { get; init; } = "";
    [JsonPropertyName("destination_reference")] public string? DestinationReference { get; init; }
    [JsonPropertyName("fulfillment_status")] public string FulfillmentStatus { get; init; } = "pending";
    [JsonPropertyName("skus")] public List<string> Skus { get; init; } = [];
    [JsonPropertyName("source_reference")] public string? SourceReference { get; init; }
    [JsonPropertyName("source_time_stamp")] public string SourceTimeStamp { get; init; } = "";
    [JsonPropertyName("source_transaction_id")] public string SourceTransactionId { get; init; } = "";
    [JsonPropertyName("total_amount")] public double TotalAmount { get; init; }
    [JsonPropertyName("order_status")] public string OrderStatus { get; init; } = "pending";
    /// <summary>
    /// Typed as object, so System.Text.Json keeps whatever arrives here as a JsonElement instead of
    /// mapping it to a model; the values of ShippingAddress behave the same way.
    /// </summary>
    [JsonPropertyName("raw_payload")] public object? RawPayload { get; init; }
    [JsonPropertyName("source")] public string Source { get; init; } = "api";
    [JsonPropertyName("customer_name")] public string CustomerName { get; init; } = "";
    [JsonPropertyName("customer_phone")] public string? CustomerPhone { get; init; }
    [JsonPropertyName("customer_email")] public string? CustomerEmail { get; init; }
    [JsonPropertyName("receiver_name")] public string? ReceiverName { get; init; }
    [JsonPropertyName("receiver_phone")] public string? ReceiverPhone { get; init; }
    [JsonPropertyName("fulfillment_method")] public string FulfillmentMethod { get; init; } = "delivery";
    [JsonPropertyName("shipping_address")] public Dictionary<string, object?>? ShippingAddress { get; init; }
    [JsonPropertyName("payment_method")] public string PaymentMethod { get; init; } = "cash";
    [JsonPropertyName("payment_status")] public string PaymentStatus { get; init; } = "pending";
    [JsonPropertyName("currency")] public string Currency { get; init; } = "SAR";
    /// <summary>
    /// Unlike Skus, this has no default, so an omitted products key leaves null rather than an
    /// empty list.
    /// </summary>
    [JsonPropertyName("products")] public List<OrderProduct>? Products { get; init; }
    [JsonPropertyName("discounts_amount")] public double DiscountsAmount { get; init; }
    [JsonPropertyName("vat_amount")] public double VatAmount { get; init; }
}

public sealed class OrderResponse
{
    /// <summary>
    /// Every other member may be absent, which is why amounts are double? here while the request
    /// uses plain double defaulting to 0.
    /// </summary>
    public required string Id { get; init; }
    public string? OrderStatus { get; init; }
    public string? PaymentStatus { get; init; }
    public string? FulfillmentStatus { get; init; }
    public string? Currency { get; init; }
    public string? CustomerName { get; init; }
    public string? CustomerEmail { get; init; }
    public string? CustomerPhone { get; init; }
    public string? ReceiverName { get; init; }
    public string? ReceiverPhone { get; init; }
    public double? TotalAmount { get; init; }
    public double? VatAmount { get; init; }
    public double? DiscountsAmount { get; init; }
    public string? PaymentMethod { get; init; }
    public string? FulfillmentMethod { get; init; }
    public string? Source { get; init; }
    public string? SourceReference { get; init; }
    public string? SourceTransactionId { get; init; }
    public string? SourceTimeStamp { get; init; }
    public string? Destination { get; init; }
    public string? DestinationReference { get; init; }
    public List<OrderProduct>? Products { get; init; }
    public List<string>? Skus { get; init; }
    public object? ShippingAddress { get; init; }
    public object? RawPayload { get; init; }
    /// <summary>
    /// Created and Updated go through CalrezoDateTimeConverter instead of the default DateTime
    /// parsing.
    /// </summary>
    [JsonConverter(typeof(CalrezoDateTimeConverter))] public DateTime Created { get; init; }
    [JsonConverter(typeof(CalrezoDateTimeConverter))] public DateTime Updated { get; init; }
    public string? OrganizationId { get; init; }
}
