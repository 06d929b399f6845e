/*
 * Holds an id as a ulong, reads it from either a decimal string or a bare JSON number, and always
 * writes it back as a string of invariant digits. The implicit conversion lets a ulong be passed
 * wherever a Snowflake is wanted.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Pelrivio.Core.Types;

/// <summary>
/// An id. On the wire it is a decimal string; a plain number is read too.
/// </summary>
[JsonConverter(typeof(SnowflakeJsonConverter))]
public readonly record struct Snowflake(ulong Value) : IFormattable {
    public static implicit operator Snowflake(ulong value) => new(value);

    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

    public string ToString(string? format, IFormatProvider? formatProvider) => Value.ToString(format, formatProvider);
}

public sealed class SnowflakeJsonConverter : JsonConverter<Snowflake> {
    /// <summary>
    /// A string token "123" and a number token 123 both give Value 123; a string that does not
    /// parse as a ulong throws.
    /// </summary>
    public override Snowflake Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        new(reader.TokenType == JsonTokenType.String
            ? ulong.Parse(reader.GetString()!, CultureInfo.InvariantCulture)
            : reader.GetUInt64());

    public override void Write(Utf8JsonWriter writer, Snowflake value, JsonSerializerOptions options) =>
        writer.WriteStringValue(value.ToString());
}
