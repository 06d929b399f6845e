/*
 * INVITE_DELETE data: the invite's code and the channel it led to.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Gateway.Model.Data;

public record GatewayInviteDelete(string Code, Snowflake ChannelId, Snowflake? GuildId);
