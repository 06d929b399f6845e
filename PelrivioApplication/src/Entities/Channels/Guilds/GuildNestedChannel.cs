/*
 * Base for guild channels that can sit inside a category, holding a cached parent reference and
 * creating invites through the channel's request builder, mapping each response to invite
 * metadata.
 */
using Pelrivio.Application.Entities.Guilds;
using Pelrivio.Application.Entities.Invites;
using Pelrivio.Application.Model.Channel;
using Pelrivio.Application.State.Ref;
using Pelrivio.Dto.Channels;
using Pelrivio.Dto.Invites;

namespace Pelrivio.Application.Entities.Channels.Guilds;

public class GuildNestedChannel<TSelf, TProperties>
    : GuildChannel<TSelf, TProperties>,
        INestedChannel
    where TSelf : GuildNestedChannel<TSelf, TProperties>
    where TProperties : ChannelProperties
{
    internal CacheRef<IChannel>? ParentRef;

    internal GuildNestedChannel(FluxerApplication fluxerApplication, CacheRef<Guild> guildRef)
        : base(fluxerApplication, guildRef) { }

    /// <summary>
    /// Null if there is no parent reference or the cached parent is not a GuildCategory.
    /// </summary>
    public GuildCategory? Parent => ParentRef?.Value as GuildCategory;


    public async Task<GuildChannelInviteMetadata> CreateInviteAsync(
        TimeSpan? maxAge = null,
        int maxUses = 0,
        bool temporary = false,
        bool unique = false
    )
    {
        var inviteResponse = await RequestBuilder.CreateInviteAsync(
            new ChannelInviteCreateRequest((int?)maxAge?.TotalSeconds, maxUses, temporary, unique)
        );
        return (GuildChannelInviteMetadata)FluxerApplication.InviteMapper.MapFromResponse(inviteResponse);
    }
}
