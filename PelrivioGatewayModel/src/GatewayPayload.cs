using Pelrivio.Gateway.Model.Converters;
using System.Text.Json.Serialization;

namespace Pelrivio.Gateway.Model;

/// <summary>
/// GatewayPayload class that encapsulates all gateway messages.
/// Based on the Fluxer gateway specification.
/// </summary>
public sealed record GatewayPayload {
    /// <summary>
    /// The opcode for the payload. Supports both numeric and named values for backwards compatibility.
    /// </summary>
    [JsonConverter(typeof(NamedJsonNumberHandlerJsonConverter<GatewayOpCode>))]
    public GatewayOpCode Opcode { get; init; }

    /// <summary>
    /// The event data for the payload
    /// </summary>
    public object? Data { get; init; }

    /// <summary>
    /// The sequence number, used for resuming sessions and heartbeats
    /// </summary>
    public int? Sequence { get; init; }

    /// <summary>
    /// The event name for the payload (only for op 0)
    /// </summary>
    public string? Type { get; init; }

    /// <summary>
    /// Parameterless constructor for JSON deserialization
    /// </summary>
    public GatewayPayload() { }

    /// <summary>
    /// Constructor for creating new instances
    /// </summary>
    public GatewayPayload(GatewayOpCode opcode, object? data = null, int? sequence = null, string? type = null) {
        // Outgoing payloads set only opcode and data; Sequence and Type stay null. Data is typed
        // object, so System.Text.Json writes it using its runtime type.
        Opcode = opcode;
        Data = data;
        Sequence = sequence;
        Type = type;
    }
}
