/*
 * Wraps the offer endpoints under /api/v1/offers as typed async calls. Each method builds a
 * request through the shared client's CreateRequest, giving the HTTP verb, path and optional body,
 * then hands it to ExecuteRequestAsync with the caller's cancellation token. The methods that take
 * an id reject a blank one before any request is built, and escape it into the path. ListAsync
 * first turns an OfferListQuery into a query string through BuildListQueryString. The service
 * keeps no state besides the client.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using ObleNia.Client;
using ObleNia.Models;

namespace ObleNia.Services
{
    /// <summary>
    /// Implementation of the offer management service
    /// </summary>
    internal sealed class OfferService : IOfferService
    {
        /// <summary>
        /// The client that builds and sends every request made by this service.
        /// </summary>
        private readonly BaseCalrezoClient _client;

        public OfferService(BaseCalrezoClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Create a new offer
        /// </summary>
        public async Task<OfferCreateResponse> CreateAsync(OfferRequest request, CancellationToken cancellationToken = default)
        {
            var httpRequest = _client.CreateRequest(HttpMethod.Post, "/api/v1/offers", request);
            return await _client.ExecuteRequestAsync<OfferCreateResponse>(httpRequest, cancellationToken);
        }

        /// <summary>
        /// Get offer by ID
        /// </summary>
        public async Task<OfferResponse> GetByIdAsync(string id, CancellationToken cancellationToken = default)
        {
            // The check runs before any request is built, so an id such as "   " fails with
            // ArgumentException and no HTTP call is made.
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("Offer ID cannot be null or empty", nameof(id));

            // Uri.EscapeDataString keeps the id inside a single path segment, so an id of "a/b" is
            // sent as "a%2Fb" rather than as two segments.
            var httpRequest = _client.CreateRequest(HttpMethod.Get, $"/api/v1/offers/{Uri.EscapeDataString(id)}");
            return await _client.ExecuteRequestAsync<OfferResponse>(httpRequest, cancellationToken);
        }

        /// <summary>
        /// Update an offer
        /// </summary>
        public async Task<OfferUpdateResponse> UpdateAsync(string id, OfferRequest request, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("Offer ID cannot be null or empty", nameof(id));

            var httpRequest = _client.CreateRequest(HttpMethod.Put, $"/api/v1/offers/{Uri.EscapeDataString(id)}", request);
            return await _client.ExecuteRequestAsync<OfferUpdateResponse>(httpRequest, cancellationToken);
        }

        /// <summary>
        /// Update offer status
        /// </summary>
        public async Task<OfferUpdateResponse> UpdateStatusAsync(string id, OfferStatusUpdate update, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("Offer ID cannot be null or empty", nameof(id));

            // A status change goes by PATCH to the /status sub-resource with only the
            // OfferStatusUpdate as body, whereas UpdateAsync sends the full OfferRequest by PUT.
            var httpRequest = _client.CreateRequest(HttpMethod.Patch, $"/api/v1/offers/{Uri.EscapeDataString(id)}/status", update);
            return await _client.ExecuteRequestAsync<OfferUpdateResponse>(httpRequest, cancellationToken);
        }

        /// <summary>
        /// Delete an offer
        /// </summary>
        public async Task DeleteAsync(string id, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("Offer ID cannot be null or empty", nameof(id));

            var httpRequest = _client.CreateRequest(HttpMethod.Delete, $"/api/v1/offers/{Uri.EscapeDataString(id)}");
            // The untyped ExecuteRequestAsync overload is used because a delete returns no result
            // to the caller.
            await _client.ExecuteRequestAsync(httpRequest, cancellationToken);
        }

        /// <summary>
        /// List offers with pagination and filters
        /// </summary>
        public async Task<OfferListResponse> ListAsync(OfferListQuery? query = null, CancellationToken cancellationToken = default)
        {
            // A null query is replaced by a default OfferListQuery, so page and limit are still
            // sent. The returned string is the full path with its query string, which is why it is
            // passed to CreateRequest directly.
            var queryString = BuildListQueryString(query ?? new OfferListQuery());
            var httpRequest = _client.CreateRequest(HttpMethod.Get, queryString);
            return await _client.ExecuteRequestAsync<OfferListResponse>(httpRequest, cancellationToken);
        }

        /// <summary>
        /// Bulk upsert offers
        /// </summary>
        public async Task<OfferBulkResponse> BulkUpsertAsync(OfferBulkRequest request, CancellationToken cancellationToken = default)
        {
            var httpRequest = _client.CreateRequest(HttpMethod.Post, "/api/v1/offers/bulk", request);
            return await _client.ExecuteRequestAsync<OfferBulkResponse>(httpRequest, cancellationToken);
        }

        /// <summary>
        /// Build the query string for listing offers
        /// </summary>
        private static string BuildListQueryString(OfferListQuery query)
        {
            // ParseQueryString on an empty string yields an empty, writable collection. Its
            // ToString URL-encodes each key and value and joins the pairs with "&".
            var queryParams = HttpUtility.ParseQueryString(string.Empty);

            // Page and limit are always sent, even when they are zero, unlike the optional filters
            // below.
            queryParams["page"] = query.Page.ToString();
            queryParams["limit"] = query.Limit.ToString();

            // Each text filter is added only when it is non-empty, so an empty string is treated
            // the same as an absent filter.
            if (!string.IsNullOrEmpty(query.Sort))
                queryParams["sort"] = query.Sort;

            if (!string.IsNullOrEmpty(query.Status))
                queryParams["status"] = query.Status;

            if (!string.IsNullOrEmpty(query.OfferType))
                queryParams["offer_type"] = query.OfferType;

            if (!string.IsNullOrEmpty(query.TargetScope))
                queryParams["target_scope"] = query.TargetScope;

            if (!string.IsNullOrEmpty(query.OrganizationAppId))
                queryParams["organization_app_id"] = query.OrganizationAppId;

            if (!string.IsNullOrEmpty(query.TargetIvId))
                queryParams["target_iv_id"] = query.TargetIvId;

            if (!string.IsNullOrEmpty(query.TargetBarcode))
                queryParams["target_barcode"] = query.TargetBarcode;

            if (!string.IsNullOrEmpty(query.Search))
                queryParams["search"] = query.Search;

            if (!string.IsNullOrEmpty(query.From))
                queryParams["from"] = query.From;

            if (!string.IsNullOrEmpty(query.To))
                queryParams["to"] = query.To;

            // bool.ToString gives "True" or "False", and ToLower turns that into "true" or
            // "false". A null value leaves the filter out.
            if (query.IsActive.HasValue)
                queryParams["is_active"] = query.IsActive.Value.ToString().ToLower();

            if (query.Synced.HasValue)
                queryParams["synced"] = query.Synced.Value.ToString().ToLower();

            // For example, Page 2, Limit 20 and Status "active", with every other filter empty,
            // give "/api/v1/offers?page=2&limit=20&status=active".
            return $"/api/v1/offers?{queryParams}";
        }
    }
}
