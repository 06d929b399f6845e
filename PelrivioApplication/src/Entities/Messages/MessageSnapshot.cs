/*
 * Captures a message's content, timestamps, mentions, embeds, attachments, stickers, flags and
 * type as init-only values; only EditedAt has a default, so the arrays stay null unless set at
 * creation.
 */
using Pelrivio.Core.Types;
using Pelrivio.Application.Entities.Guilds;
using Pelrivio.Application.Entities.Users;
using Pelrivio.Application.Model.Messages.Embeds;
using Pelrivio.Application.State;
using Pelrivio.Application.Model.Messages;

namespace Pelrivio.Application.Entities.Messages;

public class MessageSnapshot {
    public string Content { get; init; }
    public DateTimeOffset CreatedAt { get; init; }
    public DateTimeOffset? EditedAt { get; init; } = null;
    /// <summary>
    /// Mentioned users and roles are kept as raw IDs, not as resolved entities.
    /// </summary>
    public Snowflake[] Mentions { get; init; }
    public Snowflake[] MentionRoles { get; init; }
    public Embed[] Embeds { get; init; }
    public Attachment[] Attachments { get; init; }
    public Model.Guild.Sticker[] Stickers { get; init; }
    public MessageFlags Flags { get; init; }
    public MessageType Type { get; init; }
}
