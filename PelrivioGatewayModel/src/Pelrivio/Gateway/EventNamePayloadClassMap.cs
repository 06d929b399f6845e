/*
 * Maps each dispatch name to the type its data is deserialised as, and to a factory for the
 * handler container that holds its handlers. A single private table is the source for both. Two
 * frozen dictionaries are built from it once, during static initialisation, so both always share
 * the same keys. FluxerJsonProtocol looks up PayloadTypes by the Type of a Dispatch payload and
 * reads the data as that type. If a name is missing from the map, the data stays a JsonElement,
 * and RESUMED's null type has the same effect.
 */
using System.Collections.Frozen;
using Pelrivio.Core.Events;
using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels;
using Pelrivio.Dto.Channels.Text.Messages;
using Pelrivio.Dto.Guilds;
using Pelrivio.Dto.Guilds.AuditLog;
using Pelrivio.Dto.SavedMedia;
using Pelrivio.Dto.Users;
using Pelrivio.Dto.Users.GuildSettings;
using Pelrivio.Dto.Users.Relationships;
using Pelrivio.Dto.Users.Settings;
using Pelrivio.Gateway.Model.Data;
using Pelrivio.Gateway.Model.Data.Channel;
using Pelrivio.Gateway.Model.Data.Channel.Message;
using Pelrivio.Gateway.Model.Data.Channel.Reaction;
using Pelrivio.Gateway.Model.Data.Guild;
using Pelrivio.Gateway.Model.Data.Guild.Roles;
using Pelrivio.Gateway.Model.Data.User;
using Pelrivio.Gateway.Model.Data.Voice;

namespace Pelrivio.Gateway;

/// <summary>
/// Every dispatch name that GatewayClient offers an event for, with the type its data is read as
/// and the handler container its handlers live in. RESUMED carries no data.
/// </summary>
public static class EventNamePayloadClassMap {
    /// <summary>
    /// Each value pairs the payload type with a factory, and each call of that factory makes a new
    /// container. Names that share a type, such as MESSAGE_CREATE and MESSAGE_UPDATE, still get
    /// separate containers. Entry&lt;T&gt; keeps both halves in step, which the (T)data cast in
    /// HandlerContainer&lt;T&gt;.CallHandlersAsync needs. RESUMED is written out by hand, with a
    /// null type and a data-less HandlerContainer. Keys use the default comparer, so names must
    /// match the wire exactly, including case. Because this is an index initializer, a repeated key
    /// does not throw; the last entry for it wins.
    /// </summary>
    private static readonly Dictionary<string, (Type? PayloadType, Func<IHandlerContainer> Constructor)> Table = new() {
        ["READY"] = Entry<ReadyPayload>(),
        ["RESUMED"] = (null, () => new HandlerContainer()),
        ["SESSIONS_REPLACE"] = Entry<GatewaySession[]>(),
        ["USER_UPDATE"] = Entry<UserPrivateReponse>(),
        ["USER_PINNED_DMS_UPDATE"] = Entry<Snowflake[]>(),
        ["USER_SETTINGS_UPDATE"] = Entry<UserSettings>(),
        ["USER_GUILD_SETTINGS_UPDATE"] = Entry<UserGuildSettingsResponse>(),
        ["USER_NOTE_UPDATE"] = Entry<GatewayUserNoteUpdate>(),
        ["RECENT_MENTION_DELETE"] = Entry<GatewayMessageIdResponse>(),
        ["SAVED_MESSAGE_CREATE"] = Entry<MessageResponse>(),
        ["SAVED_MESSAGE_DELETE"] = Entry<GatewayMessageIdResponse>(),
        ["FAVORITE_MEME_CREATE"] = Entry<FavoriteMemeResponse>(),
        ["FAVORITE_MEME_UPDATE"] = Entry<FavoriteMemeResponse>(),
        ["FAVORITE_MEME_DELETE"] = Entry<GatewayMemeIdResponse>(),
        ["AUTH_SESSION_CHANGE"] = Entry<GatewayAuthSessionChange>(),
        ["PRESENCE_UPDATE"] = Entry<PresenceResponse>(),
        ["GUILD_AUDIT_LOG_ENTRY_CREATE"] = Entry<GuildAuditLogEntryResponse>(),
        ["GUILD_CREATE"] = Entry<GatewayGuildCreate>(),
        ["GUILD_UPDATE"] = Entry<GuildResponse>(),
        ["GUILD_DELETE"] = Entry<GatewayGuildDelete>(),
        ["GUILD_MEMBER_ADD"] = Entry<GatewayGuildMember>(),
        ["GUILD_MEMBER_UPDATE"] = Entry<GatewayGuildMember>(),
        ["GUILD_MEMBER_REMOVE"] = Entry<GatewayGuildMemberDelete>(),
        ["GUILD_ROLE_CREATE"] = Entry<GatewayGuildRole>(),
        ["GUILD_ROLE_UPDATE"] = Entry<GatewayGuildRole>(),
        ["GUILD_ROLE_DELETE"] = Entry<GatewayGuildRoleDelete>(),
        ["GUILD_ROLE_UPDATE_BULK"] = Entry<GatewayGuildRoleBulk>(),
        ["GUILD_EMOJIS_UPDATE"] = Entry<GatewayEmojiUpdate>(),
        ["GUILD_STICKERS_UPDATE"] = Entry<GatewayStickerUpdate>(),
        ["GUILD_BAN_ADD"] = Entry<GatewayBanData>(),
        ["GUILD_BAN_REMOVE"] = Entry<GatewayBanData>(),
        ["CHANNEL_CREATE"] = Entry<ChannelResponse>(),
        ["CHANNEL_UPDATE"] = Entry<ChannelResponse>(),
        ["CHANNEL_UPDATE_BULK"] = Entry<GatewayBulkChannelUpdate>(),
        ["CHANNEL_DELETE"] = Entry<ChannelResponse>(),
        ["CHANNEL_PINS_UPDATE"] = Entry<GatewayChannelPinsUpdate>(),
        ["CHANNEL_PINS_ACK"] = Entry<GatewayChannelPinsAck>(),
        ["CHANNEL_RECIPIENT_ADD"] = Entry<GatewayGroupChange>(),
        ["CHANNEL_RECIPIENT_REMOVE"] = Entry<GatewayGroupChange>(),
        ["MESSAGE_CREATE"] = Entry<GatewayMessage>(),
        ["MESSAGE_UPDATE"] = Entry<GatewayMessage>(),
        ["MESSAGE_DELETE"] = Entry<GatewayMessageDelete>(),
        ["MESSAGE_DELETE_BULK"] = Entry<GatewayMessageDeleteBulk>(),
        ["MESSAGE_REACTION_ADD"] = Entry<GatewayReaction>(),
        ["MESSAGE_REACTION_REMOVE"] = Entry<GatewayReaction>(),
        ["MESSAGE_REACTION_REMOVE_ALL"] = Entry<GatewayReactionRemoveAll>(),
        ["MESSAGE_REACTION_REMOVE_EMOJI"] = Entry<GatewayReactionRemoveEmoji>(),
        ["MESSAGE_ACK"] = Entry<GatewayMessageAck>(),
        ["TYPING_START"] = Entry<GatewayTypingStart>(),
        ["WEBHOOKS_UPDATE"] = Entry<GatewayChannelId>(),
        ["INVITE_DELETE"] = Entry<GatewayInviteDelete>(),
        ["RELATIONSHIP_ADD"] = Entry<RelationshipResponse>(),
        ["RELATIONSHIP_UPDATE"] = Entry<RelationshipResponse>(),
        ["RELATIONSHIP_REMOVE"] = Entry<GatewayRelationshipId>(),
        ["VOICE_STATE_UPDATE"] = Entry<VoiceStateResponse>(),
        ["VOICE_SERVER_UPDATE"] = Entry<GatewayVoiceServer>(),
        ["CALL_CREATE"] = Entry<GatewayCallSchema>(),
        ["CALL_UPDATE"] = Entry<GatewayCallSchema>(),
        ["CALL_DELETE"] = Entry<GatewayChannelId>(),
        ["PASSIVE_UPDATES"] = Entry<GatewayPassiveUpdate>(),
        ["GUILD_COUNTS_UPDATE"] = Entry<GuildMemberCountsUpdate>(),    };

    /// <summary>
    /// Maps a name to its data type: "MESSAGE_CREATE" gives typeof(GatewayMessage) and "RESUMED"
    /// gives null. Static field initializers run in textual order, so this must stay below Table.
    /// If it moved above, Table would still be null here and type initialisation would throw.
    /// </summary>
    public static readonly FrozenDictionary<string, Type?> PayloadTypes =
        Table.ToFrozenDictionary(k => k.Key, v => v.Value.PayloadType);

    /// <summary>
    /// Maps a name to its container factory. Calling the factory for "MESSAGE_CREATE" gives a new
    /// HandlerContainer&lt;GatewayMessage&gt;, which casts its object data back to GatewayMessage.
    /// This frozen dictionary's indexer throws KeyNotFoundException for a name that is not present.
    /// </summary>
    public static readonly FrozenDictionary<string, Func<IHandlerContainer>> HandlerContainerConstructorTable =
        Table.ToFrozenDictionary(k => k.Key, v => v.Value.Constructor);

    /// <summary>
    /// Returns typeof(T) together with a factory for HandlerContainer&lt;T&gt;. One type argument
    /// sets both halves of an entry, so they cannot disagree.
    /// </summary>
    private static (Type?, Func<IHandlerContainer>) Entry<T>() => (typeof(T), () => new HandlerContainer<T>());
}
