/*
 * A guild's custom emoji, identified by id and name.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Guilds.Emoji;

public record GuildEmojiResponse(Snowflake Id, string Name, bool Animated);
