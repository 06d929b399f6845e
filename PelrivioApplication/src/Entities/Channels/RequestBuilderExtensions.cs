using System.Runtime.CompilerServices;
using Pelrivio.Application.Common;
using Pelrivio.Application.Entities.Messages;
using Pelrivio.Application.Model.Messages;
using Pelrivio.Dto.Channels.Text.Messages;
using Pelrivio.Rest.Channel.Messages;

namespace Pelrivio.Application.Entities.Channels;

internal static class RequestBuilderExtensions
{
    /// <summary>
    /// Creates the message in the builder's channel and maps the stored message.
    /// </summary>
    internal static async Task<Message> SendMessageAsync(
        this MessagesRequestBuilder messagesRequestBuilder,
        MessageMapper messageMapper,
        MessageCreate message
    )
    {
        var response = await messagesRequestBuilder.CreateAsync(new MessageCreateRequest(message.Content));
        return messageMapper.MapFromResponse(response);
    }

    /// <summary>
    /// Pages backwards through pinned messages, up to limit in total, fetching limitPerPage at a
    /// time; before bounds the first request.
    /// </summary>
    internal static IAsyncEnumerable<IReadOnlyList<Message>> GetPinnedMessagesAsync(
        this MessagesRequestBuilder messagesRequestBuilder,
        MessageMapper messageMapper,
        int limit = 100,
        int limitPerPage = 25,
        DateTimeOffset? before = null,
        CancellationToken cancellationToken = default
    )
    {
        return new PagedRequest<Message, DateTimeOffset>(
            limit,
            before,
            async start =>
            {
                var response = await messagesRequestBuilder.Pins.ListPinsAsync(limitPerPage, start, cancellationToken);
                // An empty response yields null and ends the paging. Otherwise the page is returned,
                // with its oldest pin's time as the cursor of the next page while HasMore says
                // older pins remain.
                return response is not { Items.Length: > 0 }
                    ? null
                    : new Page<DateTimeOffset, Message>(
                        response.HasMore ? response.Items[^1].PinnedAt : null,
                        [.. response.Items.Select(m => messageMapper.MapFromResponse(m.Message))]
                    );
            }
        );
    }
}
