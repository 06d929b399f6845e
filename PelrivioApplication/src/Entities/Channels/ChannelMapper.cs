using Pelrivio.Application.Entities.Channels.Guilds;
using Pelrivio.Application.Entities.Channels.Partial;
using Pelrivio.Application.Entities.Channels.Private;
using Pelrivio.Application.Entities.Guilds;
using Pelrivio.Application.Entities.Users;
using Pelrivio.Application.State.Ref;
using Pelrivio.Dto.Channels;

namespace Pelrivio.Application.Entities.Channels;

internal sealed class ChannelMapper
{
    private readonly FluxerApplication _fluxerApplication;

    public ChannelMapper(FluxerApplication fluxerApplication)
    {
        _fluxerApplication = fluxerApplication;
    }

    /// <summary>
    /// Categories, link and text channels, DMs and group DMs get their classes, other types a
    /// PartialChannel. A link or text channel's parent is the cached parent's ref, null if it is
    /// not cached; recipients go into the users cache.
    /// </summary>
    public IChannel MapFromResponse(ChannelResponse response)
    {
        return response.Type switch
        {
            ChannelType.GuildCategory => new GuildCategory(_fluxerApplication, GuildRef(response))
            {
                Id = response.Id,
                Name = response.Name!
            },
            ChannelType.GuildLink => new GuildLinkChannel(_fluxerApplication, GuildRef(response))
            {
                Id = response.Id,
                Name = response.Name!,
                Url = response.Url!,
                ParentRef = ParentRef(response)
            },
            ChannelType.GuildText => new GuildTextChannel(_fluxerApplication, GuildRef(response))
            {
                Id = response.Id,
                Name = response.Name!,
                ParentRef = ParentRef(response)
            },
            ChannelType.Dm => new Dm(_fluxerApplication, RecipientsRef(response)) { Id = response.Id },
            ChannelType.GroupDm => new GroupDm(_fluxerApplication, RecipientsRef(response))
            {
                Id = response.Id,
                Name = response.Name!,
                IconHash = response.Icon,
                OwnerId = response.OwnerId ?? default,
                Nicks = (response.Nicks ?? []).AsReadOnly()
            },
            _ => new PartialChannel
            {
                Id = response.Id,
                Name = response.Name ?? "",
                Type = response.Type,
                Recipients = response.Recipients?.Select(r => new PartialChannelRecipient { Username = r.Username }).ToArray()
            }
        };
    }

    /// <summary>
    /// A guild not cached yet gets a ref with only its id, which its GUILD_CREATE later swaps.
    /// </summary>
    private CacheRef<Guild> GuildRef(ChannelResponse response)
    {
        return _fluxerApplication.Guilds.GetOrAdd(
            response.GuildId!.Value,
            id => new CacheRef<Guild>(id, new Guild { Id = id })
        );
    }

    private CacheRef<IChannel>? ParentRef(ChannelResponse response)
    {
        return response.ParentId is { } parentId ? _fluxerApplication.Channels.GetValueOrDefault(parentId) : null;
    }

    private CacheRef<GlobalUser>[] RecipientsRef(ChannelResponse response)
    {
        return [.. (response.Recipients ?? []).Select(_fluxerApplication.CacheUser)];
    }
}
