/*
 * Adds use counts, limits and an optional expiry to a guild channel invite; these stay settable
 * after creation.
 */
namespace Pelrivio.Application.Entities.Invites;

public class GuildChannelInviteMetadata : GuildChannelInvite, IInviteMetadata {
    public int MaxAge { get; set; } = 0;
    public int MaxUses { get; set; } = 0;
    public int Uses { get; set; } = 0;
    public DateTimeOffset? ExpiresAt { get; set; } = null;
}
