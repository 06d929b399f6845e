/*
 * Guild channel that holds a URL and can sit under a category, typed by LinkChannelProperties.
 */
using Pelrivio.Application.Entities.Guilds;
using Pelrivio.Application.Model.Channel;
using Pelrivio.Application.State.Ref;

namespace Pelrivio.Application.Entities.Channels.Guilds;

public class GuildLinkChannel : GuildNestedChannel<GuildLinkChannel, LinkChannelProperties>
{
    internal GuildLinkChannel(FluxerApplication fluxerApplication, CacheRef<Guild> guildRef)
        : base(fluxerApplication, guildRef) { }

    /// <summary>
    /// Assigned after construction by internal code.
    /// </summary>
    public string Url { get; internal set; } = null!;
}
