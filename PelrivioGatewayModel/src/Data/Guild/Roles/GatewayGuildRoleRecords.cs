/*
 * Role event data keyed by GuildId: one role for create and update, a role id for delete, and an
 * array of roles for bulk update.
 */
using Pelrivio.Core.Types;
using Pelrivio.Dto.Guilds.Roles;

namespace Pelrivio.Gateway.Model.Data.Guild.Roles;

public record GatewayGuildRole(Snowflake GuildId, GuildRoleResponse Role);

public record GatewayGuildRoleDelete(Snowflake GuildId, Snowflake RoleId);

public record GatewayGuildRoleBulk(Snowflake GuildId, GuildRoleResponse[] Roles);
