using System.Text.Json;
using ObleNia.Converters;
using ObleNia.Models;
using ObleNia.Serialization;

namespace ObleNia.Tests;

public class ConverterTests
{
    private sealed class Stamped
    {
        public DateTime At { get; set; }
        public DateTime? Maybe { get; set; }
        public List<string>? Tags { get; set; }
    }

    private static readonly JsonSerializerOptions Options = new()
    {
        Converters = { new CalrezoDateTimeConverter(), new CalrezoDateTimeNullableConverter(), new EmptyArrayForNullConverter() }
    };

    [Fact]
    public void Dates_are_read_in_both_forms_and_written_in_the_api_form()
    {
        var read = JsonSerializer.Deserialize<Stamped>(
            """{"At":"2024-03-05 14:07:09.123Z","Maybe":"2024-03-05T16:07:09+02:00","Tags":null}""", Options)!;

        Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 9, 123, DateTimeKind.Utc), read.At);
        Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 9, DateTimeKind.Utc), read.Maybe);
        Assert.Null(read.Tags);
        Assert.Equal("""{"At":"","Maybe":null,"Tags":[]}""", JsonSerializer.Serialize(new Stamped(), Options));
        Assert.Equal("""{"At":"2024-03-05 14:07:09.123Z","Maybe":"2024-03-05 14:07:09.123Z","Tags":["a"]}""",
            JsonSerializer.Serialize(new Stamped { At = read.At, Maybe = read.At, Tags = ["a"] }, Options));
        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<Stamped>("""{"At":5}""", Options));
    }

    [Fact]
    public void Zone_less_dates_in_other_formats_are_read_as_utc()
    {
        foreach (var text in new[] { "2024-03-05T14:07:09", "2024-03-05 14:07:09" })
        {
            var read = JsonSerializer.Deserialize<Stamped>($$"""{"At":"{{text}}"}""", Options)!;

            Assert.Equal(DateTimeKind.Utc, read.At.Kind);
            Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 9, DateTimeKind.Utc), read.At);
            Assert.StartsWith("""{"At":"2024-03-05 14:07:09.000Z""", JsonSerializer.Serialize(read, Options));
        }
    }

    [Fact]
    public void Snake_case_names_split_words_and_acronyms()
    {
        var policy = new SnakeCaseNamingPolicy();

        Assert.Equal("address_line1", policy.ConvertName("AddressLine1"));
        Assert.Equal("url_value", policy.ConvertName("URLValue"));
        Assert.Equal("id", policy.ConvertName("ID"));
        Assert.Equal("iv_id", policy.ConvertName("IvId"));
    }

    [Fact]
    public void Order_status_wire_values_map_onto_the_enum()
    {
        var options = new JsonSerializerOptions { Converters = { new OrderStatusConverter() } };

        Assert.Equal([OrderStatus.Shipped, OrderStatus.Cancled, OrderStatus.OnHold, OrderStatus.Open],
            JsonSerializer.Deserialize<OrderStatus[]>("""["READY_FOR_SHIPPING","canceled","on_hold","unknown"]""", options));
        Assert.Equal("\"ON_HOLD\"", JsonSerializer.Serialize(OrderStatus.OnHold, options));
        Assert.Equal(OrderStatus.OnHold, JsonSerializer.Deserialize<OrderStatus>(JsonSerializer.Serialize(OrderStatus.OnHold, options), options));
    }
}
