/*
 * A message as the REST API returns it. Only the first five members are required; the rest default
 * to null or zero, so a payload that omits them still reads.
 */
using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels.Text.Messages.Attachments;
using Pelrivio.Dto.Channels.Text.Messages.Embeds;
using Pelrivio.Dto.Channels.Text.Messages.Reactions;
using Pelrivio.Dto.Channels.Text.Messages.Reference;
using Pelrivio.Dto.Guilds.Stickers;
using Pelrivio.Dto.Users;

namespace Pelrivio.Dto.Channels.Text.Messages;

/// <summary>
/// GatewayMessage passes its own first sixteen parameters here in this order, so adding or
/// reordering a parameter means changing both records.
/// </summary>
public record MessageResponse(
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
    ReactionResponse[]? Reactions = null);
