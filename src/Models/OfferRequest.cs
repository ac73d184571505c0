/*
 * Describes the JSON body for creating or updating an offer, mapping each snake_case key to a
 * PascalCase init-only property through System.Text.Json attributes. The record only carries
 * values; it does no validation, parsing or defaulting beyond the property initializers, so any
 * rules about which fields go together live with the code that reads it.
 */
using System.Text.Json.Serialization;

namespace ObleNia.Models
{
    /// <summary>
    /// Request DTO for creating/updating an offer.
    /// </summary>
    public record OfferRequest
    {
        /// <summary>
        /// Name and OfferType are the only properties initialized to an empty string; every other
        /// string property stays null when its key is missing from the JSON.
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; init; } = "";

        [JsonPropertyName("description")]
        public string Description { get; init; }

        [JsonPropertyName("offer_type")]
        public string OfferType { get; init; } = "";

        [JsonPropertyName("status")]
        public string Status { get; init; }

        /// <summary>
        /// Numeric and boolean properties fall back to 0 or false when their key is absent, so a
        /// missing priority cannot be told apart from an explicit 0; a JSON null for these keys
        /// fails deserialization instead.
        /// </summary>
        [JsonPropertyName("priority")]
        public int Priority { get; init; }

        [JsonPropertyName("is_stackable")]
        public bool IsStackable { get; init; }

        /// <summary>
        /// Start and end times are kept as raw strings; no date format is checked or parsed here.
        /// </summary>
        [JsonPropertyName("start_at")]
        public string StartAt { get; init; }

        [JsonPropertyName("end_at")]
        public string EndAt { get; init; }

        [JsonPropertyName("currency")]
        public string Currency { get; init; }

        [JsonPropertyName("organization_app_id")]
        public string OrganizationAppId { get; init; }

        // Targeting
        [JsonPropertyName("target_scope")]
        public string TargetScope { get; init; }

        [JsonPropertyName("target_product_id")]
        public string TargetProductId { get; init; }

        [JsonPropertyName("target_sku_id")]
        public string TargetSkuId { get; init; }

        [JsonPropertyName("target_category_id")]
        public string TargetCategoryId { get; init; }

        [JsonPropertyName("target_brand_id")]
        public string TargetBrandId { get; init; }

        [JsonPropertyName("target_iv_id")]
        public string TargetIvId { get; init; }

        [JsonPropertyName("target_barcode")]
        public string TargetBarcode { get; init; }

        // Quantity rules
        [JsonPropertyName("buy_qty")]
        public int BuyQty { get; init; }

        [JsonPropertyName("get_qty")]
        public int GetQty { get; init; }

        [JsonPropertyName("min_qty")]
        public int MinQty { get; init; }

        [JsonPropertyName("max_qty")]
        public int MaxQty { get; init; }

        // Discount
        [JsonPropertyName("discount_type")]
        public string DiscountType { get; init; }

        /// <summary>
        /// Discount amounts are doubles, so values such as 0.1 are stored as binary approximations
        /// rather than exact decimals.
        /// </summary>
        [JsonPropertyName("discount_value")]
        public double DiscountValue { get; init; }

        [JsonPropertyName("get_discount_percent")]
        public double GetDiscountPercent { get; init; }

        // Buy targets
        [JsonPropertyName("buy_product_id")]
        public string BuyProductId { get; init; }

        [JsonPropertyName("buy_sku_id")]
        public string BuySkuId { get; init; }

        [JsonPropertyName("buy_iv_id")]
        public string BuyIvId { get; init; }

        [JsonPropertyName("buy_barcode")]
        public string BuyBarcode { get; init; }

        // Get targets
        [JsonPropertyName("get_product_id")]
        public string GetProductId { get; init; }

        [JsonPropertyName("get_sku_id")]
        public string GetSkuId { get; init; }

        [JsonPropertyName("get_iv_id")]
        public string GetIvId { get; init; }

        [JsonPropertyName("get_barcode")]
        public string GetBarcode { get; init; }

        // Limits
        [JsonPropertyName("cap_amount")]
        public double CapAmount { get; init; }

        /// <summary>
        /// Like the other integers, a missing max_redemptions arrives as 0.
        /// </summary>
        [JsonPropertyName("max_redemptions")]
        public int MaxRedemptions { get; init; }

        [JsonPropertyName("remote_offer_id")]
        public string RemoteOfferId { get; init; }
    }
}
