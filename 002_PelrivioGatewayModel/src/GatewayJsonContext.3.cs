using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Pelrivio.Gateway.Model.Data;
using Pelrivio.Gateway.Model.Data.Channel;
using Pelrivio.Gateway.Model.Data.Channel.Message;
using Pelrivio.Gateway.Model.Data.Channel.Reaction;
using Pelrivio.Gateway.Model.Data.Guild;
using Pelrivio.Gateway.Model.Data.Guild.Roles;
using Pelrivio.Gateway.Model.Data.User;
using Pelrivio.Gateway.Model.Data.Voice;

namespace Pelrivio.Gateway.Model;

// Only the types listed here get generated metadata, so a new message type must be added here or
// this context cannot serialize it. The option rules apply to every listed type: a property such
// as ChannelId is written as "channel_id", null properties are left out, and a number sent as a
// string like "123" is still read into a numeric property. Type metadata such as a "$type"
// discriminator may come after other properties instead of first.
[JsonSourceGenerationOptions(
                WriteIndented = true,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                NumberHandling = JsonNumberHandling.AllowReadingFromString,
                PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower,
                AllowOutOfOrderMetadataProperties = true)]
[JsonSerializable(typeof(GatewayPayload)), JsonSerializable(typeof(IdentifyPayloadData)),
        JsonSerializable(typeof(HelloPayloadData)), JsonSerializable(typeof(ReadyPayload)),
        JsonSerializable(typeof(ResumePayloadData)), JsonSerializable(typeof(GatewayUserNoteUpdate)),
        JsonSerializable(typeof(GatewayMemeIdResponse)), JsonSerializable(typeof(GatewayMessageIdResponse)),
        JsonSerializable(typeof(GatewayAuthSessionChange)), JsonSerializable(typeof(PresenceResponse)),
        JsonSerializable(typeof(GatewayGuildCreate)), JsonSerializable(typeof(GatewayGuildDelete)),
        JsonSerializable(typeof(GatewayGuildMemberDelete)), JsonSerializable(typeof(GatewayGuildRole)),
        JsonSerializable(typeof(GatewayGuildRoleDelete)), JsonSerializable(typeof(GatewayGuildRoleBulk)),
        JsonSerializable(typeof(GatewayGuildMember)), JsonSerializable(typeof(GatewayEmojiUpdate)),
        JsonSerializable(typeof(GatewayStickerUpdate)), JsonSerializable(typeof(GatewayBanData)),
        JsonSerializable(typeof(GatewayBulkChannelUpdate)), JsonSerializable(typeof(GatewayChannelPinsUpdate)),
        JsonSerializable(typeof(GatewayChannelPinsAck)), JsonSerializable(typeof(GatewayMessage)),
        JsonSerializable(typeof(GatewayMessageDelete)), JsonSerializable(typeof(GatewayMessageDeleteBulk)),
        JsonSerializable(typeof(GatewayReaction)), JsonSerializable(typeof(GatewayReactionRemoveAll)),
        JsonSerializable(typeof(GatewayReactionRemoveEmoji)), JsonSerializable(typeof(GatewayMessageAck)),
        JsonSerializable(typeof(GatewayTypingStart)), JsonSerializable(typeof(GatewayChannelId)),
        JsonSerializable(typeof(GatewayInviteDelete)), JsonSerializable(typeof(GatewayRelationshipId)),
        JsonSerializable(typeof(GatewayVoiceServer)), JsonSerializable(typeof(VoiceStateResponse)),
        JsonSerializable(typeof(GatewayCallSchema)), JsonSerializable(typeof(GatewaySession[])),
        JsonSerializable(typeof(object)), JsonSerializable(typeof(bool)), JsonSerializable(typeof(UpdateVoiceState)),
        JsonSerializable(typeof(GatewayPassiveUpdate)), JsonSerializable(typeof(GuildMemberCountsUpdate)),
        JsonSerializable(typeof(GuildMemberCountRequest))]
public partial class GatewayJsonContext : JsonSerializerContext, IJsonTypeInfoResolver {
}
