using Pelrivio.Core.Types;
using Pelrivio.Dto.Users;

namespace Pelrivio.Gateway.Model.Data.User;

public record GatewayUserNoteUpdate(Snowflake Id, string Note);

public record GatewayMemeIdResponse(Snowflake MemeId);

public record GatewayAuthSessionChange(string OldAuthSessionIdHash, string NewAuthSessionIdHash);

/// <summary>
/// GuildId is null for a presence outside any guild. Mobile and Afk are separate fields.
/// </summary>
public record PresenceResponse(UserPartialResponse User, UserStatus Status, Snowflake? GuildId, bool? Mobile, bool? Afk, CustomStatus? CustomStatus);

public record GatewayGuildMember(Snowflake GuildId, UserPartialResponse User, string? Nick);

public record GatewayRelationshipId(Snowflake Id);

public record GatewaySession(string SessionId, UserStatus Status);
