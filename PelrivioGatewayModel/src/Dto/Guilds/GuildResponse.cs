/*
 * The base guild shape, which GatewayGuildCreate extends with channels and emojis.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Guilds;

public record GuildResponse(Snowflake Id, string Name, string? Icon, Snowflake OwnerId);
