/*
 * Declares a System.Text.Json source-generated serializer context for the gateway: the envelope
 * payload, typed event data and the shared user, guild, channel and message models all resolve
 * their metadata here, without reflection. FluxerJsonProtocol copies Default.Options, chains
 * HandWrittenTypeInfoResolver after this context, and uses the result for every read and write of
 * a payload and of its Data. Nullable annotations are off and warnings on for the declarations
 * below, and both are restored at the end.
 */
#nullable disable annotations
#nullable enable warnings

namespace Pelrivio.Gateway.Model
{
    using global::Pelrivio.Dto.Channels;
    using global::Pelrivio.Dto.Channels.GroupDm;
    using global::Pelrivio.Dto.Channels.Text.Messages;
    using global::Pelrivio.Dto.Channels.Text.Messages.Attachments;
    using global::Pelrivio.Dto.Channels.Text.Messages.Embeds;
    using global::Pelrivio.Dto.Channels.Text.Messages.Reactions;
    using global::Pelrivio.Dto.Channels.Text.Messages.Reference;
    using global::Pelrivio.Dto.Guilds;
    using global::Pelrivio.Dto.Guilds.Emoji;
    using global::Pelrivio.Dto.Guilds.Members;
    using global::Pelrivio.Dto.Guilds.Roles;
    using global::Pelrivio.Dto.Guilds.Stickers;
    using global::Pelrivio.Dto.SavedMedia;
    using global::Pelrivio.Dto.Users;
    using global::Pelrivio.Dto.Users.GuildSettings;
    using global::Pelrivio.Dto.Users.Relationships;
    using global::Pelrivio.Dto.Users.Settings;
    using global::Pelrivio.Gateway.Model.Data;
    using global::Pelrivio.Gateway.Model.Data.Channel;
    using global::Pelrivio.Gateway.Model.Data.Channel.Message;
    using global::Pelrivio.Gateway.Model.Data.Channel.Reaction;
    using global::Pelrivio.Gateway.Model.Data.Guild;
    using global::Pelrivio.Gateway.Model.Data.Guild.Roles;
    using global::Pelrivio.Gateway.Model.Data.User;
    using global::Pelrivio.Gateway.Model.Data.Voice;
    using global::Pelrivio.Core.Types;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    // These options reach every type in the list, since FluxerJsonProtocol copies them. Names
    // become lower snake case, so ChannelId is "channel_id". A null property is left out on write.
    // A number field also reads from a quoted string, so "42" reads as 42. Output is indented.
    // Polymorphic metadata may come after other properties. Object and Boolean are listed because
    // Deserialize first holds Data as an object, which stays a JsonElement, and reads
    // InvalidSession data as a bool. A dispatch type named in EventNamePayloadClassMap needs
    // metadata from this list or from the chained hand-written resolver, or GetTypeInfo cannot
    // supply it.
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(WriteIndented = true, DefaultIgnoreCondition = global::System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull, NumberHandling = global::System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString, PropertyNamingPolicy = global::System.Text.Json.Serialization.JsonKnownNamingPolicy.SnakeCaseLower, AllowOutOfOrderMetadataProperties = true)]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.GatewayPayload))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.IdentifyPayloadData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.HelloPayloadData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.ReadyPayload))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.ResumePayloadData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.User.GatewayUserNoteUpdate))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.User.GatewayMemeIdResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.Message.GatewayMessageIdResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.User.GatewayAuthSessionChange))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.User.PresenceResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayGuildCreate))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayGuildDelete))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayGuildMemberDelete))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Guild.Roles.GatewayGuildRole))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Guild.Roles.GatewayGuildRoleDelete))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Guild.Roles.GatewayGuildRoleBulk))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.User.GatewayGuildMember))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayStickerUpdate))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.GatewayBulkChannelUpdate))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.GatewayChannelPinsUpdate))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.GatewayChannelPinsAck))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.Message.GatewayMessage))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.Message.GatewayMessageDelete))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.Message.GatewayMessageDeleteBulk))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.Reaction.GatewayReaction))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.Reaction.GatewayReactionRemoveAll))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.Reaction.GatewayReactionRemoveEmoji))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.Message.GatewayMessageAck))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.GatewayTypingStart))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.GatewayChannelId))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.GatewayInviteDelete))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.User.GatewayRelationshipId))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Voice.GatewayVoiceServer))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Voice.VoiceStateResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Voice.GatewayCallSchema))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.User.GatewaySession[]))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Object))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Boolean))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Voice.UpdateVoiceState))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayPassiveUpdate))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.GuildMemberCountsUpdate))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.GuildMemberCountRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Gateway.Model.Data.Channel.GatewayGroupChange))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Dto.Users.UserPrivateReponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Dto.Users.Settings.UserSettings))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Dto.Users.GuildSettings.UserGuildSettingsResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Dto.Users.Relationships.RelationshipResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Dto.SavedMedia.FavoriteMemeResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Dto.Guilds.GuildResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Dto.Guilds.AuditLog.GuildAuditLogEntryResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Dto.Channels.ChannelResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Pelrivio.Dto.Channels.Text.Messages.MessageResponse))]
    public partial class GatewayJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
    }
}
#nullable restore
