namespace Pelrivio.Application.Entities.Invites;

/// <summary>
/// An invite with its usage limits.
/// </summary>
public interface IInviteMetadata : IInvite
{
    int MaxAge { get; }
    int MaxUses { get; }
    int Uses { get; }
    DateTimeOffset? ExpiresAt { get; }
}
