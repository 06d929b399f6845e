using Pelrivio.Application.Entities.Channels;
using Pelrivio.Application.Entities.Channels.Private;
using Pelrivio.Application.Model.Channel;
using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels.GroupDm;

namespace Pelrivio.Application.State;

/// <summary>
/// The channels by id: from the cache, else from the API, and cached then.
/// </summary>
public sealed class ChannelsRepository
{
    private readonly FluxerApplication _fluxerApplication;
    private readonly ResourceTransactions<IChannel> _transactions = new();

    internal ChannelsRepository(FluxerApplication fluxerApplication)
    {
        _fluxerApplication = fluxerApplication;
    }

    /// <summary>
    /// Concurrent callers of one uncached id share one request. A nested channel's parent is got
    /// first, so that its Parent points at the cached parent.
    /// </summary>
    public async Task<IChannel> GetAsync(Snowflake id, CancellationToken cancellationToken = default)
    {
        if (_fluxerApplication.Channels.TryGetValue(id, out var cacheRef))
        {
            return cacheRef.Value;
        }

        return await _transactions.BeginAsync(id, async () =>
        {
            var response = await _fluxerApplication.Rest.Channel(id).GetAsync(cancellationToken);
            if (response.ParentId is { } parentId)
            {
                await GetAsync(parentId, cancellationToken);
            }
            return _fluxerApplication.CacheChannel(_fluxerApplication.ChannelMapper.MapFromResponse(response)).Value;
        }, cancellationToken);
    }

    /// <summary>
    /// Sends the configured changes with the reason for the audit log, then swaps the updated
    /// channel into the cache.
    /// </summary>
    public async Task UpdateAsync(
        GroupDm channel,
        Action<GroupDmProperties> configure,
        string? reason = null,
        CancellationToken cancellationToken = default
    )
    {
        var properties = new GroupDmProperties();
        configure(properties);
        var response = await _fluxerApplication.Rest.Channel(channel.Id)
            .UpdateAsync(new GroupDmUpdateRequest(properties.Name, properties.Icon), reason, cancellationToken);
        _fluxerApplication.CacheChannel(_fluxerApplication.ChannelMapper.MapFromResponse(response));
    }
}
