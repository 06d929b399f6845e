/*
 * A guild member: the user, plus a nick that may be null.
 */
using Pelrivio.Dto.Users;

namespace Pelrivio.Dto.Guilds.Members;

public record GuildMemberResponse(UserPartialResponse User, string? Nick);
