/*
 * Holds the reply to a SKU create call: an envelope with message, success flag and timestamp
 * around a data object whose snake_case JSON names are mapped explicitly. RequireSku checks that
 * the data carries an iv_id and then converts it to the shared SkuResponse model through
 * ToSkuResponse.
 */
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using ObleNia.Converters;

namespace ObleNia.Models;

public sealed class SkuCreateResponse
{
    public string Message { get; init; } = "";

    public SkuCreateData? Data { get; init; }

    public bool Success { get; init; }

    public string? Timestamp { get; init; }

    /// <summary>
    /// Throws InvalidOperationException when Data is absent or iv_id is null, empty or whitespace;
    /// e.g. iv_id "  " throws, while "abc" returns the converted SKU.
    /// </summary>
    public SkuResponse RequireSku()
        => Data is not null && !string.IsNullOrWhiteSpace(Data.IvId)
            ? Data.ToSkuResponse()
            : throw new InvalidOperationException("SKU response did not include data.iv_id");
}

public sealed class SkuCreateData
{
    [JsonPropertyName("organization_id")]
    public string OrganizationId { get; init; } = "";

    [JsonPropertyName("u_id")]
    public string Uid { get; init; } = "";

    [JsonPropertyName("iv_id")]
    public string? IvId { get; init; }

    [JsonPropertyName("product_id")]
    public string ProductId { get; init; } = "";

    [JsonPropertyName("branch_id")]
    public string? BranchId { get; init; }

    [JsonPropertyName("category_id")]
    public string CategoryId { get; init; } = "";

    [JsonPropertyName("available")]
    public bool Available { get; init; }

    /// <summary>
    /// Parsed as decimal but narrowed to double in ToSkuResponse, so digits beyond double precision
    /// can be lost.
    /// </summary>
    [JsonPropertyName("price")]
    public decimal Price { get; init; }

    [JsonPropertyName("qty")]
    public int Qty { get; init; }

    [JsonPropertyName("max_qty")]
    public int MaxQty { get; init; }

    [JsonPropertyName("buffer")]
    public int Buffer { get; init; }

    [JsonPropertyName("reorder_threshold")]
    public int ReorderThreshold { get; init; }

    [JsonPropertyName("barcode")]
    public string Barcode { get; init; } = "";

    [JsonPropertyName("amazon_asin")]
    public string? AmazonAsin { get; init; }

    [JsonPropertyName("amazon_sku")]
    public string? AmazonSku { get; init; }

    [JsonPropertyName("gtin")]
    public string? Gtin { get; init; }

    [JsonPropertyName("salla_id")]
    public string? SallaId { get; init; }

    [JsonPropertyName("zid_id")]
    public string? ZidId { get; init; }

    [JsonPropertyName("noon_nsku")]
    public string? NoonNsku { get; init; }

    [JsonPropertyName("noon_zsku")]
    public string? NoonZsku { get; init; }

    [JsonPropertyName("hash")]
    public string Hash { get; init; } = "";

    /// <summary>
    /// Keeps the offset from the JSON; ToSkuResponse takes UtcDateTime, so 10:00+03:00 becomes
    /// 07:00 with Kind Utc.
    /// </summary>
    [JsonPropertyName("created")]
    public DateTimeOffset Created { get; init; }

    [JsonPropertyName("updated")]
    public DateTimeOffset Updated { get; init; }

    /// <summary>
    /// Id, BranchIvId and ProductIvId have no source here and stay null in the result; int
    /// quantities widen to double.
    /// </summary>
    public SkuResponse ToSkuResponse() => new()
    {
        IvId = IvId,
        UId = Uid,
        ProductId = ProductId,
        BranchId = BranchId,
        CategoryId = CategoryId,
        Available = Available,
        Price = (double)Price,
        Qty = Qty,
        MaxQty = MaxQty,
        Buffer = Buffer,
        ReorderThreshold = ReorderThreshold,
        Barcode = Barcode,
        AmazonAsin = AmazonAsin,
        AmazonSku = AmazonSku,
        Gtin = Gtin,
        SallaId = SallaId,
        ZidId = ZidId,
        NoonNsku = NoonNsku,
        NoonZsku = NoonZsku,
        Hash = Hash,
        OrganizationId = OrganizationId,
        Created = Created.UtcDateTime,
        Updated = Updated.UtcDateTime,
    };
}
