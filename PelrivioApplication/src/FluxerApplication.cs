using System.Collections.Concurrent;
using Pelrivio.Application.Entities.Channels;
using Pelrivio.Application.Entities.Guilds;
using Pelrivio.Application.Entities.Invites;
using Pelrivio.Application.Entities.Messages;
using Pelrivio.Application.Entities.Users;
using Pelrivio.Application.State;
using Pelrivio.Application.State.Ref;
using Pelrivio.Core;
using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels;
using Pelrivio.Dto.Guilds;
using Pelrivio.Dto.Users;
using Pelrivio.Gateway;
using Pelrivio.Rest;

namespace Pelrivio.Application;

/// <summary>
/// The application a bot runs: the gateway, the REST client and the caches, which the gateway's
/// guild and channel events keep current. An update swaps the value in the cached ref, so a ref
/// held elsewhere sees it.
/// </summary>
public sealed class FluxerApplication
{
    private readonly FluxerConfig _config;

    public FluxerApplication(FluxerConfig config)
    {
        _config = config;
        Gateway = new GatewayClient(config);
        Rest = new RestClient(config);
        ChannelMapper = new ChannelMapper(this);
        MessageMapper = new MessageMapper(this);
        InviteMapper = new InviteMapper(this);
        ChannelsRepository = new ChannelsRepository(this);

        Gateway.GuildCreate += guild =>
        {
            CacheGuild(guild);
            // Categories first, so that the nested channels find their parent's ref.
            foreach (var channel in guild.Channels.OrderBy(c => c.Type != ChannelType.GuildCategory))
            {
                CacheChannel(ChannelMapper.MapFromResponse(channel));
            }
            return Task.CompletedTask;
        };
        Gateway.GuildUpdate += guild =>
        {
            CacheGuild(guild);
            return Task.CompletedTask;
        };
        Gateway.ChannelCreate += OnChannelAsync;
        Gateway.ChannelUpdate += OnChannelAsync;
        Gateway.ChannelDelete += channel =>
        {
            Channels.TryRemove(channel.Id, out _);
            return Task.CompletedTask;
        };
    }

    public GatewayClient Gateway { get; }

    /// <summary>
    /// Gets channels by id, and edits them.
    /// </summary>
    public ChannelsRepository ChannelsRepository { get; }

    internal RestClient Rest { get; }
    internal ChannelMapper ChannelMapper { get; }
    internal MessageMapper MessageMapper { get; }
    internal InviteMapper InviteMapper { get; }

    internal ConcurrentDictionary<Snowflake, CacheRef<IChannel>> Channels { get; } = [];
    internal ConcurrentDictionary<Snowflake, CacheRef<Guild>> Guilds { get; } = [];
    internal ConcurrentDictionary<Snowflake, CacheRef<GlobalUser>> Users { get; } = [];

    /// <summary>
    /// Runs the gateway at FluxerConfig.GatewayUri until cancelled.
    /// </summary>
    public Task RunAsync(CancellationToken cancellationToken = default)
    {
        return Gateway.RunAsync(_config.GatewayUri!, cancellationToken);
    }

    internal CacheRef<IChannel> CacheChannel(IChannel channel)
    {
        return Cache(Channels, channel.Id, channel);
    }

    internal CacheRef<GlobalUser> CacheUser(UserPartialResponse user)
    {
        return Cache(Users, user.Id, new GlobalUser { Id = user.Id, Username = user.Username, GlobalName = user.GlobalName });
    }

    private Task OnChannelAsync(ChannelResponse channel)
    {
        CacheChannel(ChannelMapper.MapFromResponse(channel));
        return Task.CompletedTask;
    }

    private void CacheGuild(GuildResponse guild)
    {
        Cache(Guilds, guild.Id, new Guild { Id = guild.Id, Name = guild.Name });
    }

    /// <summary>
    /// Adds a ref for the value, or swaps the value into the cached ref.
    /// </summary>
    private static CacheRef<T> Cache<T>(ConcurrentDictionary<Snowflake, CacheRef<T>> cache, Snowflake id, T value)
        where T : class, ICloneable<T>
    {
        var cacheRef = cache.GetOrAdd(id, new CacheRef<T>(id, value));
        cacheRef.Swap(value);
        return cacheRef;
    }
}
