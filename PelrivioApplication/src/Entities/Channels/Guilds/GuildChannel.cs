using Pelrivio.Application.Entities.Guilds;
using Pelrivio.Application.Model.Channel;
using Pelrivio.Application.State.Ref;
using Pelrivio.Core.Types;
using Pelrivio.Rest.Channel;

namespace Pelrivio.Application.Entities.Channels.Guilds;

/// <summary>
/// A channel of a guild; Guild is the cached guild's current value.
/// </summary>
public abstract class GuildChannel<TSelf, TProperties> : IChannel
    where TSelf : GuildChannel<TSelf, TProperties>
    where TProperties : ChannelProperties
{
    private readonly CacheRef<Guild> _guildRef;

    internal GuildChannel(FluxerApplication fluxerApplication, CacheRef<Guild> guildRef)
    {
        FluxerApplication = fluxerApplication;
        _guildRef = guildRef;
    }

    internal FluxerApplication FluxerApplication { get; }

    internal ChannelRequestBuilder RequestBuilder => FluxerApplication.Rest.Channel(Id);

    public Snowflake Id { get; internal init; }
    public string Name { get; internal init; } = null!;
    public Guild Guild => _guildRef.Value;

    public string DisplayName => Name;

    public string ToString(string? format, IFormatProvider? formatProvider)
    {
        return Id.ToString(format, formatProvider);
    }

    public object Clone()
    {
        return MemberwiseClone();
    }
}
