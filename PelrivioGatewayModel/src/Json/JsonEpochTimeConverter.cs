using System.Text.Json;
using System.Text.Json.Serialization;

namespace Pelrivio.Gateway.Json;

/// <summary>
/// A time as milliseconds since the Unix epoch, read from a number or a numeric string.
/// </summary>
public sealed class JsonEpochTimeConverter : JsonConverter<DateTimeOffset> {
    public override DateTimeOffset Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        DateTimeOffset.FromUnixTimeMilliseconds(reader.TokenType == JsonTokenType.String
            ? long.Parse(reader.GetString()!)
            : reader.GetInt64());

    public override void Write(Utf8JsonWriter writer, DateTimeOffset value, JsonSerializerOptions options) =>
        writer.WriteNumberValue(value.ToUnixTimeMilliseconds());
}
