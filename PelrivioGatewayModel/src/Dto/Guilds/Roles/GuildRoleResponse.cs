/*
 * A guild role reduced to its id and its name.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Guilds.Roles;

public record GuildRoleResponse(Snowflake Id, string Name);
