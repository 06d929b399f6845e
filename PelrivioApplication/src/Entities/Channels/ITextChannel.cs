using Pelrivio.Application.Entities.Messages;
using Pelrivio.Application.Model.Messages;

namespace Pelrivio.Application.Entities.Channels;

/// <summary>
/// A channel that messages are sent to.
/// </summary>
public interface ITextChannel : IChannel
{
    Task<Message> SendMessageAsync(MessageCreate message);

    /// <summary>
    /// Pages backwards through the pinned messages, newest first, up to limit in total.
    /// </summary>
    IAsyncEnumerable<IReadOnlyList<Message>> GetPinnedMessagesAsync(
        int limit = 100,
        int limitPerPage = 25,
        DateTimeOffset? before = null,
        CancellationToken cancellationToken = default
    );
}
