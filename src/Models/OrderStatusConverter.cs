using System.Text.Json;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Maps the many wire spellings of an order status onto a smaller set of OrderStatus values;
/// writing gives one spelling per value, which reads back as the same value.
/// </summary>
public sealed class OrderStatusConverter : JsonConverter<OrderStatus>
{
    public override OrderStatus Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
    {
        var value = reader.GetString();
        // Matching ignores case and any unrecognised or null status becomes Open, so a new wire
        // value never throws.
        return value?.ToLowerInvariant() switch
        {
            "created" => OrderStatus.Open,
            "open" => OrderStatus.Open,
            "pending_payment" => OrderStatus.Open,
            "processing" => OrderStatus.Open,
            "ready_for_shipping" => OrderStatus.Shipped,
            "shipped" => OrderStatus.Shipped,
            "delivered" => OrderStatus.Delivered,
            "completed" => OrderStatus.Completed,
            "canceled" => OrderStatus.Cancled,
            "cancelled" => OrderStatus.Cancled,
            "cancled" => OrderStatus.Cancled,
            "prepared" => OrderStatus.Prepared,
            "closed" => OrderStatus.Closed,
            "on_hold" => OrderStatus.OnHold,
            _ => OrderStatus.Open
        };
    }

    public override void Write(
        Utf8JsonWriter writer,
        OrderStatus value,
        JsonSerializerOptions options)
    {
        // Writes the enum name in upper snake case, e.g. OnHold becomes "ON_HOLD", which Read maps
        // back to OnHold.
        writer.WriteStringValue(JsonNamingPolicy.SnakeCaseUpper.ConvertName(value.ToString()));
    }
}
