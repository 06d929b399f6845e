using System.Text.Json;
using System.Text.Json.Serialization;

namespace Pelrivio.Gateway.Model.Converters;

/// <summary>
/// Reads an enum from its number or from its name (any case, underscores ignored, so "HEARTBEAT_ACK"
/// reads as HeartbeatAck); always writes the number.
/// </summary>
public sealed class NamedJsonNumberHandlerJsonConverter<T> : JsonConverter<T> where T : struct, Enum {
    public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        reader.TokenType == JsonTokenType.String
            ? Enum.Parse<T>(reader.GetString()!.Replace("_", ""), ignoreCase: true)
            : (T)Enum.ToObject(typeof(T), reader.GetInt64());

    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) =>
        writer.WriteNumberValue(Convert.ToInt64(value));
}
