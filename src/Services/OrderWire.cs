/*
 * Converts loosely shaped order JSON into OrderResponse and OrderListResponse models. The readers
 * Str, Num and Date return null or default for a missing field, a wrong kind or a non-object
 * element, instead of throwing. Num also accepts numbers sent as strings. FromList passes each
 * element of "orders" through FromEvent and fills the pagination block with fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using ObleNia.Models;

namespace ObleNia.Services
{
    internal static class OrderWire
    {
        /// <summary>
        /// Strings are returned as they are, and numbers as their raw JSON text, so 42.50 becomes
        /// "42.50". Every other kind yields null.
        /// </summary>
        private static string? Str(JsonElement e, string name) => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out var v) ? v.ValueKind switch { JsonValueKind.String => v.GetString(), JsonValueKind.Number => v.GetRawText(), _ => null } : null;
        private static double? Num(JsonElement e, string name)
        {
            if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty(name, out var v)) return null;
            if (v.ValueKind == JsonValueKind.Number && v.TryGetDouble(out var n)) return n;
            // A numeric string is parsed with the invariant culture, so "12.5" reads the same on
            // any machine locale. Unparseable text yields null.
            return v.ValueKind == JsonValueKind.String && double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : null;
        }
        private static DateTime Date(JsonElement e, params string[] names)
        {
            // The names are tried in order and the first one that parses wins. AssumeUniversal
            // treats a value without an offset as UTC, and AdjustToUniversal converts the result
            // to UTC. If none parse, the result is DateTime.MinValue.
            foreach (var n in names) { var s = Str(e, n); if (!string.IsNullOrEmpty(s) && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d)) return d; }
            return default;
        }

        public static OrderResponse FromEvent(JsonElement body)
        {
            // A nested "order" object is unwrapped, and otherwise the body itself is the order.
            // app_slug and the fallback organization_id are still read from the outer body.
            var o = body.ValueKind == JsonValueKind.Object && body.TryGetProperty("order", out var p) && p.ValueKind == JsonValueKind.Object ? p : body;
            var id = Str(o, "id");
            // The id is the only required field.
            if (string.IsNullOrWhiteSpace(id)) throw new InvalidOperationException("Order response did not include an order object");
            var products = new List<OrderProduct>();
            // Missing product fields default to "" or 0. Quantity goes through Math.Round, which
            // uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
            if (o.TryGetProperty("products", out var pr) && pr.ValueKind == JsonValueKind.Array) foreach (var p2 in pr.EnumerateArray()) products.Add(new OrderProduct { Name = Str(p2, "name") ?? "", ProductId = Str(p2, "product_id") ?? "", SkuId = Str(p2, "sku_id") ?? "", Price = Num(p2, "price") ?? 0, Quantity = (int)Math.Round(Num(p2, "quantity") ?? 0) });
            var skus = new List<string>();
            // SKU entries that are not strings are skipped.
            if (o.TryGetProperty("skus", out var sk) && sk.ValueKind == JsonValueKind.Array) foreach (var s in sk.EnumerateArray()) if (s.ValueKind == JsonValueKind.String) skus.Add(s.GetString()!);
            // Source prefers a non-empty app_slug over the order's own source. Paired names take
            // the first non-null value. The two JSON subtrees are cloned so they outlive the
            // parsed document.
            return new OrderResponse
            {
                Id = id, OrderStatus = Str(o, "order_status"), PaymentStatus = Str(o, "payment_status"), FulfillmentStatus = Str(o, "fulfillment_status"),
                Currency = Str(o, "currency"), CustomerName = Str(o, "customer_name"), CustomerEmail = Str(o, "customer_email"), CustomerPhone = Str(o, "customer_phone"),
                ReceiverName = Str(o, "receiver_name"), ReceiverPhone = Str(o, "receiver_phone"), TotalAmount = Num(o, "total_amount"), VatAmount = Num(o, "vat_amount"), DiscountsAmount = Num(o, "discounts_amount"),
                PaymentMethod = Str(o, "payment_method"), FulfillmentMethod = Str(o, "fulfillment_method"),
                Source = Str(body, "app_slug") is { Length: >0 } src ? src : Str(o, "source"),
                SourceReference = Str(o, "source_reference"), SourceTransactionId = Str(o, "source_transaction_id"),
                SourceTimeStamp = Str(o, "source_timestamp") ?? Str(o, "source_time_stamp"),
                Destination = Str(o, "destination_id") ?? Str(o, "destination"),
                DestinationReference = Str(o, "destination_reference"),
                Products = products, Skus = skus,
                ShippingAddress = o.TryGetProperty("shipping_address", out var sa) ? sa.Clone() : null,
                RawPayload = o.TryGetProperty("raw_payload", out var rp) ? rp.Clone() : null,
                Created = Date(o, "created_at", "created"),
                Updated = Date(o, "updated_at", "updated"),
                OrganizationId = Str(o, "organization_id") ?? Str(body, "organization_id")
            };
        }

        public static OrderListResponse FromList(JsonElement body)
        {
            var list = new List<OrderResponse>();
            if (body.ValueKind == JsonValueKind.Object && body.TryGetProperty("orders", out var arr) && arr.ValueKind == JsonValueKind.Array)
                foreach (var e in arr.EnumerateArray()) list.Add(FromEvent(e));
            // With no pagination object, pag is an undefined element, so every Num returns null
            // and the fallbacks below apply.
            var pag = body.ValueKind == JsonValueKind.Object && body.TryGetProperty("pagination", out var p) ? p : default;
            // The int casts truncate, so 2.9 becomes 2. For example, three orders with no
            // pagination give Page 1, PerPage 3, TotalItems 0, Total 3 and TotalPages 1. HasNext
            // and HasPrev are set only by a literal JSON true.
            return new OrderListResponse { Orders = list, Pagination = new PaginationMeta {
                Page = (int)(Num(pag, "page") ?? 1), PerPage = (int)(Num(pag, "per_page") ?? list.Count), TotalItems = (int)(Num(pag, "total_items") ?? 0),
                Total = (int)(Num(pag, "total") ?? Num(pag, "total_items") ?? list.Count), TotalPages = (int)(Num(pag, "total_pages") ?? 1),
                HasNext = pag.ValueKind == JsonValueKind.Object && pag.TryGetProperty("has_next", out var hn) && hn.ValueKind == JsonValueKind.True,
                HasPrev = pag.ValueKind == JsonValueKind.Object && pag.TryGetProperty("has_prev", out var hp) && hp.ValueKind == JsonValueKind.True,
            } };
        }
    }
}
