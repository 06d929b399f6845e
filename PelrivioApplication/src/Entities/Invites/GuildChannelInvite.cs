/*
 * Holds an invite to a guild channel as an init-only object: the channel is reached through a
 * cache reference, and the guild is held as metadata.
 */
using Pelrivio.Application.Entities.Channels;
using Pelrivio.Application.Entities.Users;
using Pelrivio.Application.Model.Guild;
using Pelrivio.Application.State.Ref;

namespace Pelrivio.Application.Entities.Invites;

public class GuildChannelInvite : IInvite {
    public required CacheRef<IChannel> Channel { get; init; }
    public required string Code { get; init; }
    public DateTimeOffset CreatedAt { get; init; }
    public required GuildMetadata Guild { get; init; }
    /// <summary>
    /// Stays null unless an inviter is given at creation.
    /// </summary>
    public ICacheRef<IUser>? Inviter { get; init; } = null;
    public int MemberCount { get; init; } = 0;
    public int PresenceCount { get; init; } = 0;
    public bool Temporary { get; init; } = false;
}
