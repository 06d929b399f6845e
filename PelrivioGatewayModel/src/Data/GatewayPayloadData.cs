using Pelrivio.Core.Types;
using Pelrivio.Dto.Users;
using Pelrivio.Gateway.Model.Data.Channel.Message;
using Pelrivio.Gateway.Model.Data.Guild;
using Pelrivio.Gateway.Model.Data.User;
using Pelrivio.Gateway.Model.Data.Voice;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace Pelrivio.Gateway.Model.Data;

/// <summary>
/// No discriminator is configured, so these types are written in their own shape with no type
/// field. Reading JSON as GatewayEvent cannot select one of them.
/// </summary>
[JsonPolymorphic]
[JsonDerivedType(typeof(ReadyPayload))]
[JsonDerivedType(typeof(HelloPayloadData))]
[JsonDerivedType(typeof(PresenceUpdate))]
[JsonDerivedType(typeof(IdentifyPayloadData))]
[JsonDerivedType(typeof(ResumePayloadData))]
[JsonDerivedType(typeof(UpdateVoiceState))]
[JsonDerivedType(typeof(GatewayMessageAck))]
public record GatewayEvent;

/// <summary>
/// The ready payload data sent by the gateway after a successful IDENTIFY.
/// </summary>
public record ReadyPayload(
    string SessionId
) : GatewayEvent();

/// <summary>
/// The hello payload data sent by the server on initial connection.
/// </summary>
public record HelloPayloadData(int HeartbeatInterval) : GatewayEvent;

public sealed record ResumePayloadData(
    string Token,
    string SessionId,
    int? Sequence
) : GatewayEvent;

/// <summary>
/// ChatterTypes is always "online" and is serialized with every request.
/// </summary>
public sealed record GuildMemberCountRequest(
    Snowflake[] GuildIds,
    [property: SuppressMessage("Performance", "CA1822:Mark members as static")]
    string? Nonce = null
) : GatewayEvent {
    // ReSharper disable once MemberCanBeMadeStatic.Local
    public string ChatterTypes => "online";
}
