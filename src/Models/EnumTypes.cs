/*
 * Declares the status and operation enums used by the models. Four of them carry a
 * JsonStringEnumConverter attribute, so System.Text.Json reads and writes them as text rather than
 * numbers. BatchOperationType has no converter attribute and is serialized by whatever options are
 * in use.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ObleNia.Models;

/// <summary>
/// The generic converter form is bound to BranchStatus. Its text values follow the member names, so
/// renaming a member changes what is read and written.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<BranchStatus>))]
public enum BranchStatus
{
    New,
    Pending,
    Verifying,
    Published,
    Rejected,
    Terminated,
}


[JsonConverter(typeof(JsonStringEnumConverter))]
public enum OrderStatus
{
    [JsonPropertyName("pending")]
    Pending,

    [JsonPropertyName("confirmed")]
    Confirmed,

    [JsonPropertyName("processing")]
    Processing,

    [JsonPropertyName("completed")]
    Completed,

    [JsonPropertyName("cancelled")]
    Cancelled,

    Open,
    Shipped,
    Delivered,
    Cancled,
    Prepared,
    Closed,
    OnHold,
}
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum FulfillmentStatus
{
    [JsonPropertyName("pending")]
    Pending,

    [JsonPropertyName("processing")]
    Processing,

    [JsonPropertyName("shipped")]
    Shipped,

    [JsonPropertyName("delivered")]
    Delivered,

    [JsonPropertyName("cancelled")]
    Cancelled,
}

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum PaymentStatus
{
    [JsonPropertyName("pending")]
    Pending,

    [JsonPropertyName("processing")]
    Processing,

    [JsonPropertyName("completed")]
    Completed,

    [JsonPropertyName("failed")]
    Failed,

    [JsonPropertyName("refunded")]
    Refunded,
}

/// <summary>
/// Members number themselves from 0 in declaration order, so inserting one shifts the value of
/// every later member.
/// </summary>
public enum BatchOperationType
{
    CreateProduct,
    UpdateProduct,
    DeleteProduct,
    CreateBranch,
    UpdateBranch,
    DeleteBranch,
    CreateSku,
    UpdateSku,
    DeleteSku,
}
