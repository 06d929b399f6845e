/*
 * Data records for the gateway's message events. GatewayMessage extends MessageResponse by handing
 * its first sixteen parameters to the base in the same order and adding GuildId and Member. The
 * other records carry only ids, plus a mention count for acks.
 */
using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels.Text.Messages;
using Pelrivio.Dto.Channels.Text.Messages.Attachments;
using Pelrivio.Dto.Channels.Text.Messages.Embeds;
using Pelrivio.Dto.Channels.Text.Messages.Reactions;
using Pelrivio.Dto.Channels.Text.Messages.Reference;
using Pelrivio.Dto.Guilds.Members;
using Pelrivio.Dto.Guilds.Stickers;
using Pelrivio.Dto.Users;

namespace Pelrivio.Gateway.Model.Data.Channel.Message;

/// <summary>
/// Read for RECENT_MENTION_DELETE and SAVED_MESSAGE_DELETE, which carry only the message id.
/// </summary>
public record GatewayMessageIdResponse(Snowflake MessageId);

/// <summary>
/// A message as MESSAGE_CREATE and MESSAGE_UPDATE send it: the REST shape plus the guild and the
/// author's member, both null outside a guild.
/// </summary>
public record GatewayMessage(
    Snowflake Id,
    Snowflake ChannelId,
    UserPartialResponse Author,
    string Content,
    DateTimeOffset Timestamp,
    DateTimeOffset? EditedTimestamp = null,
    Snowflake[]? Mentions = null,
    Snowflake[]? MentionRoles = null,
    EmbedResponse[]? Embeds = null,
    AttachmentResponse[]? Attachments = null,
    GuildStickerResponse[]? Stickers = null,
    int Flags = 0,
    int Type = 0,
    MessageReferenceResponse? MessageReference = null,
    MessageSnapshotResponse[]? MessageSnapshots = null,
    ReactionResponse[]? Reactions = null,
    Snowflake? GuildId = null,
    GuildMemberResponse? Member = null)
    : MessageResponse(Id, ChannelId, Author, Content, Timestamp, EditedTimestamp, Mentions, MentionRoles, Embeds,
        Attachments, Stickers, Flags, Type, MessageReference, MessageSnapshots, Reactions);

/// <summary>
/// MESSAGE_DELETE data; GuildId has no default, so it must be given even when it is null.
/// </summary>
public record GatewayMessageDelete(Snowflake Id, Snowflake ChannelId, Snowflake? GuildId);

/// <summary>
/// MESSAGE_DELETE_BULK data: several message ids that share one ChannelId.
/// </summary>
public record GatewayMessageDeleteBulk(Snowflake[] Ids, Snowflake ChannelId, Snowflake? GuildId);

/// <summary>
/// MESSAGE_ACK data, and the only record here that derives from GatewayEvent.
/// </summary>
public record GatewayMessageAck(Snowflake ChannelId, Snowflake MessageId, int MentionCount) : GatewayEvent;
