using Pelrivio.Application.Entities.Channels;
using Pelrivio.Application.Entities.Channels.Partial;
using Pelrivio.Application.Entities.Users;
using Pelrivio.Application.Model.Guild;
using Pelrivio.Application.State.Ref;
using Pelrivio.Dto.Invites;

namespace Pelrivio.Application.Entities.Invites;

internal sealed class InviteMapper
{
    private readonly FluxerApplication _fluxerApplication;

    public InviteMapper(FluxerApplication fluxerApplication)
    {
        _fluxerApplication = fluxerApplication;
    }

    /// <summary>
    /// The channel is the cached one's ref when it is cached, else a ref over a PartialChannel; the
    /// inviter goes into the users cache.
    /// </summary>
    public IInviteMetadata MapFromResponse(InviteMetadataResponse response)
    {
        var channel = response.Channel;
        return new GuildChannelInviteMetadata
        {
            Code = response.Code,
            CreatedAt = response.CreatedAt,
            Guild = new GuildMetadata(response.Guild.Id, response.Guild.Name, response.Guild.Icon),
            Channel = _fluxerApplication.Channels.TryGetValue(channel.Id, out var channelRef)
                ? channelRef
                : new CacheRef<IChannel>(
                    channel.Id,
                    new PartialChannel { Id = channel.Id, Name = channel.Name ?? "", Type = channel.Type }
                ),
            Inviter = response.Inviter is { } inviter
                ? new CacheRefCast<IUser>(_fluxerApplication.CacheUser(inviter))
                : null,
            MemberCount = response.MemberCount,
            PresenceCount = response.PresenceCount,
            Temporary = response.Temporary,
            MaxAge = response.MaxAge,
            MaxUses = response.MaxUses,
            Uses = response.Uses,
            ExpiresAt = response.ExpiresAt
        };
    }
}
