using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels.Text.Messages;

namespace Pelrivio.Rest.Channel.Messages;

/// <summary>
/// The requests on a channel's pins, at channels/{id}/messages/pins.
/// </summary>
internal sealed class PinsRequestBuilder
{
    private readonly RestClient _client;
    private readonly Snowflake _channelId;

    public PinsRequestBuilder(RestClient client, Snowflake channelId)
    {
        _client = client;
        _channelId = channelId;
    }

    /// <summary>
    /// One page of up to limit pins, newest first, pinned before before if given.
    /// </summary>
    public Task<ChannelPinsResponse> ListPinsAsync(
        int limit,
        DateTimeOffset? before,
        CancellationToken cancellationToken = default
    )
    {
        var route = $"channels/{_channelId}/messages/pins?limit={limit}";
        if (before is { } b)
        {
            route += "&before=" + Uri.EscapeDataString(b.ToString("O"));
        }
        return _client.SendAsync<ChannelPinsResponse>(HttpMethod.Get, route, cancellationToken: cancellationToken);
    }
}
