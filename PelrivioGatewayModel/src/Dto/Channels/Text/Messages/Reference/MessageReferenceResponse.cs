using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Channels.Text.Messages.Reference;

/// <summary>
/// Type 0 is a reply, 1 a forward.
/// </summary>
public record MessageReferenceResponse(Snowflake MessageId, Snowflake ChannelId, Snowflake? GuildId, int Type);
