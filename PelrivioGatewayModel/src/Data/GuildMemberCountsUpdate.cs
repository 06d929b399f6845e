using Pelrivio.Core.Types;

namespace Pelrivio.Gateway.Model.Data;

/// <summary>
/// The answer to a GuildMemberCountRequest, carrying its nonce.
/// </summary>
public record GuildMemberCountsUpdate(string? Nonce, GuildMemberCount[]? Counts);

public record GuildMemberCount(Snowflake GuildId, int MemberCount, int OnlineCount);
