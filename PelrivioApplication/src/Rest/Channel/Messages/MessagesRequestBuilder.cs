using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels.Text.Messages;

namespace Pelrivio.Rest.Channel.Messages;

/// <summary>
/// The requests on a channel's messages, at channels/{id}/messages.
/// </summary>
internal sealed class MessagesRequestBuilder
{
    private readonly RestClient _client;
    private readonly Snowflake _channelId;

    public MessagesRequestBuilder(RestClient client, Snowflake channelId)
    {
        _client = client;
        _channelId = channelId;
    }

    public PinsRequestBuilder Pins => new(_client, _channelId);

    public Task<MessageResponse> CreateAsync(MessageCreateRequest request, CancellationToken cancellationToken = default)
    {
        return _client.SendAsync<MessageResponse>(
            HttpMethod.Post,
            $"channels/{_channelId}/messages",
            request,
            cancellationToken: cancellationToken
        );
    }
}
