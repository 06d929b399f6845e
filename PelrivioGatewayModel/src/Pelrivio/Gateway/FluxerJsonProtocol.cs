using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Pelrivio.Core;
using Pelrivio.Gateway.Model;
using Pelrivio.Gateway.Model.Data;
using Pelrivio.Gateway.WebSockets;
using Microsoft.Extensions.Logging;

namespace Pelrivio.Gateway;

/// <summary>
/// GatewayPayload as JSON text. Incoming Data is typed by the opcode: Hello gives a
/// HelloPayloadData, InvalidSession a bool and a Dispatch the type that EventNamePayloadClassMap
/// gives its name. Any other Data, and that of an unknown dispatch, stays a JsonElement.
/// </summary>
public sealed partial class FluxerJsonProtocol : IWebSocketProtocol<GatewayPayload> {
    private readonly ILogger _logger;
    private readonly JsonTypeInfo<GatewayPayload> _payloadInfo;

    public FluxerJsonProtocol(FluxerConfig config) {
        _logger = config.LoggerFactory.CreateLogger<FluxerJsonProtocol>();
        Options = new JsonSerializerOptions(GatewayJsonContext.Default.Options);
        Options.TypeInfoResolverChain.Add(GatewayJsonContext.Default.HandWrittenTypeInfoResolver);
        _payloadInfo = (JsonTypeInfo<GatewayPayload>)Options.GetTypeInfo(typeof(GatewayPayload));
    }

    /// <summary>
    /// The generated context, then the hand-written metadata of GatewayJsonContext.HandWritten.cs.
    /// </summary>
    public JsonSerializerOptions Options { get; }

    public byte[] Serialize(GatewayPayload payload) =>
        JsonSerializer.SerializeToUtf8Bytes(payload, _payloadInfo);

    public GatewayPayload Deserialize(ReadOnlySpan<byte> message) {
        var payload = JsonSerializer.Deserialize(message, _payloadInfo)!;
        var dataType = payload.Opcode switch {
            GatewayOpCode.Hello => typeof(HelloPayloadData),
            GatewayOpCode.InvalidSession => typeof(bool),
            GatewayOpCode.Dispatch => EventNamePayloadClassMap.PayloadTypes.GetValueOrDefault(payload.Type ?? ""),
            _ => null
        };
        if (dataType is null || payload.Data is not JsonElement data || data.ValueKind == JsonValueKind.Null)
            return payload;

        Log.DataTyped(_logger, payload.Opcode, dataType);
        return payload with { Data = data.Deserialize(Options.GetTypeInfo(dataType)) };
    }

    private static partial class Log {
        [LoggerMessage(EventId = 21, Level = LogLevel.Trace, Message = "Reading {opcode} data as {dataType}.")]
        public static partial void DataTyped(ILogger logger, GatewayOpCode opcode, Type dataType);
    }
}
