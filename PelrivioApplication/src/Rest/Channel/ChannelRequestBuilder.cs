using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels;
using Pelrivio.Dto.Channels.GroupDm;
using Pelrivio.Dto.Invites;
using Pelrivio.Rest.Channel.Messages;

namespace Pelrivio.Rest.Channel;

/// <summary>
/// The requests on one channel, at channels/{id}.
/// </summary>
internal sealed class ChannelRequestBuilder
{
    private readonly RestClient _client;
    private readonly Snowflake _id;

    public ChannelRequestBuilder(RestClient client, Snowflake id)
    {
        _client = client;
        _id = id;
    }

    public MessagesRequestBuilder Messages => new(_client, _id);

    public Task<ChannelResponse> GetAsync(CancellationToken cancellationToken = default)
    {
        return _client.SendAsync<ChannelResponse>(HttpMethod.Get, $"channels/{_id}", cancellationToken: cancellationToken);
    }

    public Task<ChannelResponse> UpdateAsync(
        GroupDmUpdateRequest request,
        string? reason = null,
        CancellationToken cancellationToken = default
    )
    {
        return _client.SendAsync<ChannelResponse>(HttpMethod.Patch, $"channels/{_id}", request, reason, cancellationToken);
    }

    public Task<InviteMetadataResponse> CreateInviteAsync(
        ChannelInviteCreateRequest request,
        CancellationToken cancellationToken = default
    )
    {
        return _client.SendAsync<InviteMetadataResponse>(
            HttpMethod.Post,
            $"channels/{_id}/invites",
            request,
            cancellationToken: cancellationToken
        );
    }
}
