/*
 * Declares a wide set of async calls that each return Task<JsonElement>, leaving every response
 * untyped so callers must read properties from the JSON themselves. Request payloads are typed as
 * object? and default to null, so the compiler accepts any value and the signature says nothing
 * about its shape. Keyed members take their required string keys first, optional filters follow as
 * nullable values defaulting to null, and the CancellationToken always comes last. Where a listing
 * member and a keyed member would share a name, the keyed one carries a 2 suffix, as with
 * GetV1BranchesAsync and GetV1Branches2Async.
 */
using System.Text.Json;

namespace ObleNia.Services;

public interface IPublicApiService
{
    /// <summary>
    /// Takes nothing besides the token, unlike the login, logout and refresh members that follow,
    /// each of which accepts an optional body.
    /// </summary>
    Task<JsonElement> GetAuthCredentialsAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> PostAuthLoginAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostAuthLogoutAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostAuthRefreshAsync(object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// The Resilient generate and revoke members share the body-only shape of the auth posts;
    /// neither takes a key.
    /// </summary>
    Task<JsonElement> PostResilientGenerateAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostResilientRevokeAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetAuthStatusAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// All nine filters are independent nullable values, so callers pass only the ones they need by
    /// named argument, e.g. GetV1BranchesAsync(limit: 20, active: true). nearLat, nearLon and
    /// radiusKm are separate doubles; nothing in the signature forces them to be given together.
    /// </summary>
    Task<JsonElement> GetV1BranchesAsync(long? page = null, long? limit = null, string? sort = null, bool? active = null, string? status = null, string? search = null, double? nearLat = null, double? nearLon = null, double? radiusKm = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostV1BranchesAsync(object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Bulk members take a single body and no key, so any per-item identifiers can only be carried
    /// inside that body.
    /// </summary>
    Task<JsonElement> PostBranchesBulkAsync(object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// The keyed branch members, delete, get, put and the working-hours put, all identify the
    /// branch by a required ivId string.
    /// </summary>
    Task<JsonElement> DeleteV1BranchesAsync(string ivId, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1Branches2Async(string ivId, CancellationToken cancellationToken = default);
    Task<JsonElement> PutV1BranchesAsync(string ivId, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PutBranchesWorkingHoursAsync(string ivId, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Brand listing filters by page, limit, search text and the nullable hasProducts flag; null
    /// and false are distinct argument values here.
    /// </summary>
    Task<JsonElement> GetV1BrandsAsync(long? page = null, long? limit = null, string? search = null, bool? hasProducts = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostV1BrandsAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostBrandsBulkAsync(object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Two deletes exist for brands: this one keyed by brandCode with an optional force flag, and
    /// DeleteV1BrandsAsync with the same key but no flag.
    /// </summary>
    Task<JsonElement> DeleteBrandsCodeAsync(string brandCode, bool? force = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetBrandsCodeAsync(string brandCode, CancellationToken cancellationToken = default);
    Task<JsonElement> PutBrandsCodeAsync(string brandCode, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes the brand code and an optional body; the products involved are not named in the
    /// signature, so they can only appear in that body.
    /// </summary>
    Task<JsonElement> PatchCodeProductsAsync(string brandCode, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Brands, categories, generics, products and skus each have their own argument-free health
    /// member, separate from GetV1HealthAsync and GetHealthSystemAsync.
    /// </summary>
    Task<JsonElement> GetBrandsHealthAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteV1BrandsAsync(string brandCode, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1Brands2Async(string brandCode, CancellationToken cancellationToken = default);
    Task<JsonElement> PutV1BrandsAsync(string brandCode, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// depth is a long? filter beside parent; both default to null, and the signature sets no range
    /// for depth.
    /// </summary>
    Task<JsonElement> GetV1CategoriesAsync(long? page = null, long? limit = null, string? parent = null, string? search = null, bool? hasProducts = null, long? depth = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostV1CategoriesAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostCategoriesBulkAsync(object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes two independent flags, force and cascade, each null by default, so a caller may set
    /// either one without the other.
    /// </summary>
    Task<JsonElement> DeleteCategoriesCodeAsync(string code, bool? force = null, bool? cascade = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetCategoriesCodeAsync(string code, CancellationToken cancellationToken = default);
    Task<JsonElement> PutCategoriesCodeAsync(string code, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Move and products patches both take the category code and an optional body; the 2 suffix on
    /// PatchCodeProducts2Async only separates it from the brand member with the same base name.
    /// </summary>
    Task<JsonElement> PatchCodeMoveAsync(string code, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PatchCodeProducts2Async(string code, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetCategoriesHealthAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike the list member, the tree call takes a root code and a maxDepth in place of page and
    /// limit, and both may be omitted.
    /// </summary>
    Task<JsonElement> GetCategoriesTreeAsync(string? root = null, long? maxDepth = null, CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteV1CategoriesAsync(string code, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1Categories2Async(string code, CancellationToken cancellationToken = default);
    Task<JsonElement> PutV1CategoriesAsync(string code, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Customer groups offer only paging for listing, and their delete and put members take a plain
    /// id rather than a code.
    /// </summary>
    Task<JsonElement> GetV1CustomerGroupsAsync(long? page = null, long? limit = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostV1CustomerGroupsAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteV1CustomerGroupsAsync(string id, CancellationToken cancellationToken = default);
    Task<JsonElement> PutV1CustomerGroupsAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// status and type are free-form strings; the signature gives no set of allowed values.
    /// </summary>
    Task<JsonElement> GetV1CustomersAsync(long? page = null, long? limit = null, string? status = null, string? type = null, string? search = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostV1CustomersAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostCustomersBulkAsync(object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// email and phone are independent optional strings, so either can be given alone by named
    /// argument, e.g. GetCustomersLookupAsync(phone: value).
    /// </summary>
    Task<JsonElement> GetCustomersLookupAsync(string? email = null, string? phone = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Search takes its criteria as a body, in contrast to the lookup just above, which takes its
    /// values as parameters.
    /// </summary>
    Task<JsonElement> PostCustomersSearchAsync(object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Address members are nested under a customer: listing and adding need only customerId, while
    /// delete and put also need addressId, in that order.
    /// </summary>
    Task<JsonElement> GetCustomersAddressesAsync(string customerId, CancellationToken cancellationToken = default);
    Task<JsonElement> PostCustomersAddressesAsync(string customerId, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteCustomersAddressesAsync(string customerId, string addressId, CancellationToken cancellationToken = default);
    Task<JsonElement> PutCustomersAddressesAsync(string customerId, string addressId, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteV1CustomersAsync(string id, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1Customers2Async(string id, CancellationToken cancellationToken = default);
    Task<JsonElement> PutV1CustomersAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Generics follow the brand pattern: paged listing with search and hasProducts, a bulk post, a
    /// code-keyed delete with force, and separate V1 get, put and delete by genericCode.
    /// </summary>
    Task<JsonElement> GetV1GenericsAsync(long? page = null, long? limit = null, string? search = null, bool? hasProducts = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostV1GenericsAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostGenericsBulkAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteGenericsCodeAsync(string genericCode, bool? force = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetGenericsCodeAsync(string genericCode, CancellationToken cancellationToken = default);
    Task<JsonElement> PutGenericsCodeAsync(string genericCode, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetGenericsHealthAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Generic search takes a body, like customer search.
    /// </summary>
    Task<JsonElement> PostGenericsSearchAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteV1GenericsAsync(string genericCode, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1Generics2Async(string genericCode, CancellationToken cancellationToken = default);
    Task<JsonElement> PutV1GenericsAsync(string genericCode, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1HealthAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> GetHealthSystemAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1JobsAsync(string id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Offer listing carries twelve nullable filters; because all are optional and several share
    /// the string type, positional calls are easy to misorder, so named arguments such as
    /// GetV1OffersAsync(status: s, isActive: true) keep a call readable.
    /// </summary>
    Task<JsonElement> GetV1OffersAsync(long? page = null, long? limit = null, string? sort = null, string? status = null, string? offerType = null, string? targetScope = null, string? organizationAppId = null, string? targetIvId = null, string? targetBarcode = null, bool? isActive = null, bool? synced = null, string? search = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostV1OffersAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostOffersBulkAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteV1OffersAsync(string id, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1Offers2Async(string id, CancellationToken cancellationToken = default);
    Task<JsonElement> PutV1OffersAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Clone and status patch both take the offer id and an optional body, so anything beyond the
    /// id has to be placed in that body.
    /// </summary>
    Task<JsonElement> PostOffersCloneAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PatchOffersStatusAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Order listing accepts sixteen optional filters. from and to are strings rather than
    /// DateTime, so the caller chooses the date format and nothing here checks it; minAmount and
    /// maxAmount are plain doubles.
    /// </summary>
    Task<JsonElement> GetV1OrdersAsync(long? page = null, long? limit = null, string? status = null, string? paymentStatus = null, string? fulfillmentStatus = null, string? source = null, string? customerEmail = null, string? from = null, string? to = null, string? search = null, string? sort = null, double? minAmount = null, double? maxAmount = null, string? currency = null, string? format = null, string? include = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostV1OrdersAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1OrdersDashboardAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> GetOrdersDashboardExportAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// groupBy is a free string beside from and to; the allowed groupings are not expressed in the
    /// type.
    /// </summary>
    Task<JsonElement> GetAnalyticsSummaryAsync(string? from = null, string? to = null, string? groupBy = null, CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteOrdersBulkAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> PostOrdersBulkAsync(object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// The bulk status patch takes no order key, so the affected orders can only be identified
    /// inside the body.
    /// </summary>
    Task<JsonElement> PatchBulkStatusAsync(object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// cursor and since are strings, limit and wait are long?, and all five default to null; the
    /// signature does not state the unit of wait.
    /// </summary>
    Task<JsonElement> GetOrdersChangesAsync(string? cursor = null, string? since = null, long? limit = null, string? include = null, long? wait = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// days is the only filter for this export; the detailed and summary exports that follow take
    /// none.
    /// </summary>
    Task<JsonElement> GetOrdersExportAsync(long? days = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetExportDetailedAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> GetExportSummaryAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteV1OrdersAsync(string id, CancellationToken cancellationToken = default);
    /// <summary>
    /// The keyed order read takes the same format and include strings as the listing call, so both
    /// can be passed for a single order as well.
    /// </summary>
    Task<JsonElement> GetV1Orders2Async(string id, string? format = null, string? include = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PutV1OrdersAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Logistics and status patches, shipments, shipping apps, shipping rates and confirm all take
    /// the order id as their first required argument.
    /// </summary>
    Task<JsonElement> PatchOrdersLogisticsAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetOrdersShipmentsAsync(string id, CancellationToken cancellationToken = default);
    Task<JsonElement> PostOrdersShipmentsAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Shipment actions need two keys, the order id first and shipmentId second; swapping them
    /// still compiles because both are strings.
    /// </summary>
    Task<JsonElement> PostShipmentsCancelAsync(string id, string shipmentId, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostShipmentsConfirmAbsentAsync(string id, string shipmentId, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostShipmentsDocumentsAsync(string id, string shipmentId, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostShipmentsRefreshAsync(string id, string shipmentId, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetOrdersShippingAppsAsync(string id, CancellationToken cancellationToken = default);
    Task<JsonElement> PostOrdersShippingRatesAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PatchOrdersStatusAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Payment order creation takes only a body, while GetPaymentsOrdersAsync takes an id and
    /// GetPaymentsStatusAsync takes nothing.
    /// </summary>
    Task<JsonElement> PostPaymentsOrdersAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetPaymentsOrdersAsync(string id, CancellationToken cancellationToken = default);
    Task<JsonElement> PostOrdersConfirmAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetPaymentsStatusAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1PingAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Product listing mixes string ids for category and brand with five nullable bool flags, each
    /// of which may be left null, set true or set false.
    /// </summary>
    Task<JsonElement> GetV1ProductsAsync(long? page = null, long? limit = null, bool? enabled = null, string? categoryId = null, string? brandId = null, string? search = null, bool? isFastMoving = null, bool? isRefrigerated = null, bool? isQuickCommerce = null, bool? hasStock = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostV1ProductsAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostProductsBulkAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetProductsExportAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> GetProductsHealthAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Products keyed by ivId appear twice, here and as the V1 delete, get and put members below,
    /// with matching parameter lists.
    /// </summary>
    Task<JsonElement> DeleteProductsIvAsync(string ivId, CancellationToken cancellationToken = default);
    Task<JsonElement> GetProductsIvAsync(string ivId, CancellationToken cancellationToken = default);
    Task<JsonElement> PutProductsIvAsync(string ivId, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// The AI description draft and photo members key on id rather than ivId.
    /// </summary>
    Task<JsonElement> PostAiDescriptionDraftAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PutAiDescriptionDraftAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostProductsPhotoAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteV1ProductsAsync(string ivId, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1Products2Async(string ivId, CancellationToken cancellationToken = default);
    Task<JsonElement> PutV1ProductsAsync(string ivId, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1ProvidersAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// provider is required here but optional in the paylink listing that follows, where it sits
    /// beside an optional orgAppId.
    /// </summary>
    Task<JsonElement> GetProvidersConfigAsync(string provider, CancellationToken cancellationToken = default);
    Task<JsonElement> GetProvidersPaylinksAsync(string? provider = null, string? orgAppId = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostProvidersPaylinksAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetProvidersPaylinks2Async(string id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Cancel and capture each take the paylink id and an optional body.
    /// </summary>
    Task<JsonElement> PostPaylinksCancelAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostPaylinksCaptureAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Sku listing takes no filters, unlike the other list members.
    /// </summary>
    Task<JsonElement> GetV1SkusAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> PostV1SkusAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostSkusBulkAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetSkusFeedPricesAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> GetSkusHealthAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// branchIvId is optional on every keyed sku member. In PutSkusIvAsync and PatchIvStockAsync it
    /// comes after the body, so a positional call must supply the body first, e.g.
    /// PutSkusIvAsync(ivId, body, branchId).
    /// </summary>
    Task<JsonElement> DeleteSkusIvAsync(string ivId, string? branchIvId = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetSkusIvAsync(string ivId, string? branchIvId = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PutSkusIvAsync(string ivId, object? body = null, string? branchIvId = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PatchIvStockAsync(string ivId, object? body = null, string? branchIvId = null, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1TelemetryAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Webhook subscriptions are the only group here whose keyed update is a patch with no put
    /// counterpart.
    /// </summary>
    Task<JsonElement> GetV1WebhookSubscriptionsAsync(CancellationToken cancellationToken = default);
    Task<JsonElement> PostV1WebhookSubscriptionsAsync(object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> DeleteV1WebhookSubscriptionsAsync(string id, CancellationToken cancellationToken = default);
    Task<JsonElement> GetV1WebhookSubscriptions2Async(string id, CancellationToken cancellationToken = default);
    Task<JsonElement> PatchV1WebhookSubscriptionsAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Deliveries can be narrowed by a status string and a limit; replaying one needs both the
    /// subscription id and the deliveryId.
    /// </summary>
    Task<JsonElement> GetWebhookSubscriptionsDeliveriesAsync(string id, string? status = null, long? limit = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostDeliveriesReplayAsync(string id, string deliveryId, object? body = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Secret rotation and test each take the subscription id and an optional body.
    /// </summary>
    Task<JsonElement> PostWebhookSubscriptionsRotateSecretAsync(string id, object? body = null, CancellationToken cancellationToken = default);
    Task<JsonElement> PostWebhookSubscriptionsTestAsync(string id, object? body = null, CancellationToken cancellationToken = default);
}
