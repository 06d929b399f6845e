/*
 * Immutable payload that links a channel and a guild to a partial user record.
 */
using Pelrivio.Core.Types;
using Pelrivio.Dto.Users;

namespace Pelrivio.Gateway.Model.Data.Channel;

public record GatewayGroupChange(Snowflake ChannelId, Snowflake GuildId, UserPartialResponse UserPartial);
