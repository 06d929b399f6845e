namespace Pelrivio.Dto.Invites;

/// <summary>
/// MaxAge in seconds, null for the server's default; MaxUses 0 means unlimited.
/// </summary>
public record ChannelInviteCreateRequest(int? MaxAge, int MaxUses, bool Temporary, bool Unique);
