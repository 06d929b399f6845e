using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels.Text.Messages.Attachments;
using Pelrivio.Dto.Channels.Text.Messages.Embeds;
using Pelrivio.Dto.Guilds.Stickers;

namespace Pelrivio.Dto.Channels.Text.Messages;

/// <summary>
/// The content of a forwarded message, without its id, author or channel.
/// </summary>
public record MessageSnapshotResponse(
    string Content,
    DateTimeOffset Timestamp,
    DateTimeOffset? EditedTimestamp,
    Snowflake[] Mentions,
    Snowflake[] MentionRoles,
    EmbedResponse[] Embeds,
    AttachmentResponse[] Attachments,
    GuildStickerResponse[] Stickers,
    int Flags,
    int Type);
