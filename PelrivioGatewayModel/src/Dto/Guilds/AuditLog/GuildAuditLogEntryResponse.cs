/*
 * One audit log entry; UserId, TargetId and Reason may be absent.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Guilds.AuditLog;

public record GuildAuditLogEntryResponse(Snowflake Id, Snowflake GuildId, Snowflake? UserId, Snowflake? TargetId, int ActionType, string? Reason);
