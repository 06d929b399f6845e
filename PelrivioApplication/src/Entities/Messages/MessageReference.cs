/*
 * Points at a message by its message and channel IDs, with an optional guild ID and a reference
 * type.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Application.Entities.Messages;

public class MessageReference {
    public Snowflake MessageId { get; init; }
    public Snowflake? GuildId { get; init; } = null;
    public Snowflake ChannelId { get; init; }
    public MessageReferenceType Type { get; init; }
}
