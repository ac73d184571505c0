using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// Represents a promotion offer returned by the Calrezo API.
/// </summary>
public record OfferResponse
{
    /// <summary>Gets the unique identifier of the offer.</summary>
    [JsonPropertyName("id")]
    public string Id { get; init; } = "";

    /// <summary>Gets the creation timestamp.</summary>
    [JsonPropertyName("created")]
    public DateTime Created { get; init; }

    /// <summary>Gets the last-updated timestamp.</summary>
    [JsonPropertyName("updated")]
    public DateTime Updated { get; init; }

    /// <summary>Gets the organization identifier.</summary>
    [JsonPropertyName("organization_id")]
    public string OrganizationId { get; init; } = "";

    /// <summary>Gets the organization app identifier.</summary>
    [JsonPropertyName("organization_app_id")]
    public string OrganizationAppId { get; init; }

    /// <summary>Gets the offer name or title.</summary>
    [JsonPropertyName("name")]
    public string Name { get; init; } = "";

    /// <summary>Gets the offer description, if any.</summary>
    [JsonPropertyName("description")]
    public string Description { get; init; }

    /// <summary>Gets the offer type identifier.</summary>
    [JsonPropertyName("offer_type")]
    public string OfferType { get; init; } = "";

    /// <summary>Gets the offer status.</summary>
    [JsonPropertyName("status")]
    public string Status { get; init; } = "";

    /// <summary>Gets the display priority.</summary>
    [JsonPropertyName("priority")]
    public int Priority { get; init; }

    /// <summary>Gets a value indicating whether the offer is currently active.</summary>
    [JsonPropertyName("is_active")]
    public bool IsActive { get; init; }

    /// <summary>Gets a value indicating whether the offer can stack with others.</summary>
    [JsonPropertyName("is_stackable")]
    public bool IsStackable { get; init; }

    /// <summary>Gets the start date/time of the offer window.</summary>
    [JsonPropertyName("start_at")]
    public string StartAt { get; init; }

    /// <summary>Gets the end date/time of the offer window.</summary>
    [JsonPropertyName("end_at")]
    public string EndAt { get; init; }

    /// <summary>Gets the currency code.</summary>
    [JsonPropertyName("currency")]
    public string Currency { get; init; }

    /// <summary>Gets the target scope.</summary>
    [JsonPropertyName("target_scope")]
    public string TargetScope { get; init; }

    /// <summary>Gets the target product identifier, if scoped to a product.</summary>
    [JsonPropertyName("target_product_id")]
    public string TargetProductId { get; init; }

    /// <summary>Gets the target SKU identifier, if scoped to a SKU.</summary>
    [JsonPropertyName("target_sku_id")]
    public string TargetSkuId { get; init; }

    /// <summary>Gets the target category identifier, if scoped to a category.</summary>
    [JsonPropertyName("target_category_id")]
    public string TargetCategoryId { get; init; }

    /// <summary>Gets the target brand identifier, if scoped to a brand.</summary>
    [JsonPropertyName("target_brand_id")]
    public string TargetBrandId { get; init; }

    /// <summary>Gets the target item variant identifier, if scoped to an item variant.</summary>
    [JsonPropertyName("target_iv_id")]
    public string TargetIvId { get; init; }

    /// <summary>Gets the target barcode, if scoped to a barcode.</summary>
    [JsonPropertyName("target_barcode")]
    public string TargetBarcode { get; init; }

    /// <summary>Gets the buy quantity required to qualify for the offer.</summary>
    [JsonPropertyName("buy_qty")]
    public int BuyQty { get; init; }

    /// <summary>Gets the quantity granted when the offer is fulfilled.</summary>
    [JsonPropertyName("get_qty")]
    public int GetQty { get; init; }

    /// <summary>Gets the minimum quantity required.</summary>
    [JsonPropertyName("min_qty")]
    public int MinQty { get; init; }

    /// <summary>Gets the maximum quantity allowed.</summary>
    [JsonPropertyName("max_qty")]
    public int MaxQty { get; init; }

    /// <summary>Gets the discount type.</summary>
    [JsonPropertyName("discount_type")]
    public string DiscountType { get; init; }

    /// <summary>Gets the discount value.</summary>
    [JsonPropertyName("discount_value")]
    public double DiscountValue { get; init; }

    /// <summary>Gets the discount percentage applied to the "get" items.</summary>
    [JsonPropertyName("get_discount_percent")]
    public double GetDiscountPercent { get; init; }

    /// <summary>Gets the product identifier that triggers the offer (buy side).</summary>
    [JsonPropertyName("buy_product_id")]
    public string BuyProductId { get; init; }

    /// <summary>Gets the SKU identifier that triggers the offer (buy side).</summary>
    [JsonPropertyName("buy_sku_id")]
    public string BuySkuId { get; init; }

    /// <summary>Gets the item variant identifier that triggers the offer (buy side).</summary>
    [JsonPropertyName("buy_iv_id")]
    public string BuyIvId { get; init; }

    /// <summary>Gets the barcode that triggers the offer (buy side).</summary>
    [JsonPropertyName("buy_barcode")]
    public string BuyBarcode { get; init; }

    /// <summary>Gets the product identifier granted by the offer (get side).</summary>
    [JsonPropertyName("get_product_id")]
    public string GetProductId { get; init; }

    /// <summary>Gets the SKU identifier granted by the offer (get side).</summary>
    [JsonPropertyName("get_sku_id")]
    public string GetSkuId { get; init; }

    /// <summary>Gets the item variant identifier granted by the offer (get side).</summary>
    [JsonPropertyName("get_iv_id")]
    public string GetIvId { get; init; }

    /// <summary>Gets the barcode granted by the offer (get side).</summary>
    [JsonPropertyName("get_barcode")]
    public string GetBarcode { get; init; }

    /// <summary>Gets the maximum cap amount applied by the offer.</summary>
    [JsonPropertyName("cap_amount")]
    public double CapAmount { get; init; }

    /// <summary>Gets the maximum number of redemptions allowed.</summary>
    [JsonPropertyName("max_redemptions")]
    public int MaxRedemptions { get; init; }

    /// <summary>Gets the number of times the offer has been redeemed.</summary>
    [JsonPropertyName("redeemed_count")]
    public int RedeemedCount { get; init; }

    /// <summary>Gets the remote (external) offer identifier.</summary>
    [JsonPropertyName("remote_offer_id")]
    public string RemoteOfferId { get; init; }

    /// <summary>Gets a value indicating whether the offer has been synced.</summary>
    [JsonPropertyName("synced")]
    public bool Synced { get; init; }

    /// <summary>Gets the sync timestamp.</summary>
    [JsonPropertyName("synced_at")]
    public string SyncedAt { get; init; }
}
