/*
 * Guild category channel: a GuildChannel typed by CategoryProperties, built only within this
 * assembly from a cached guild reference.
 */
using Pelrivio.Application.Entities.Guilds;
using Pelrivio.Application.Model.Channel;
using Pelrivio.Application.State.Ref;

namespace Pelrivio.Application.Entities.Channels.Guilds;

public class GuildCategory : GuildChannel<GuildCategory, CategoryProperties>
{
    internal GuildCategory(FluxerApplication fluxerApplication, CacheRef<Guild> guildRef)
        : base(fluxerApplication, guildRef) { }
}
