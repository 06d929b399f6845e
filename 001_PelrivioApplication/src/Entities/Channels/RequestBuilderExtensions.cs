using System.Runtime.CompilerServices;
using Pelrivio.Application.Common;
using Pelrivio.Application.Entities.Messages;
using Pelrivio.Rest.Channel.Messages;

namespace Pelrivio.Application.Entities.Channels;

internal static class RequestBuilderExtensions
{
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
                // A null or HasMore-false response yields null, so the page that holds the final
                // pins is dropped rather than returned.
                return response is not { HasMore: true }
                    ? null
                    : new Page<DateTimeOffset, Message>(
                        response.Items[0].PinnedAt,
                        [.. response.Items.Select(m => messageMapper.MapFromResponse(m.Message))]
                    );
            }
        );
    }
}
