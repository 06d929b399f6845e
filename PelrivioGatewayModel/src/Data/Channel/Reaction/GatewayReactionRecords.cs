/*
 * Reaction event data keyed by channel and message. GatewayReaction serves both
 * MESSAGE_REACTION_ADD and MESSAGE_REACTION_REMOVE, while the other two records clear all
 * reactions or a single emoji's.
 */
using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels.Text.Messages.Reactions;

namespace Pelrivio.Gateway.Model.Data.Channel.Reaction;

public record GatewayReaction(Snowflake ChannelId, Snowflake MessageId, Snowflake UserId, Snowflake? GuildId, ReactionEmojiResponse Emoji);

public record GatewayReactionRemoveAll(Snowflake ChannelId, Snowflake MessageId, Snowflake? GuildId);

public record GatewayReactionRemoveEmoji(Snowflake ChannelId, Snowflake MessageId, Snowflake? GuildId, ReactionEmojiResponse Emoji);
