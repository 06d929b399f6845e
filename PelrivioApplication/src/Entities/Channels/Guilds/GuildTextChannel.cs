using Pelrivio.Application.Entities.Guilds;
using Pelrivio.Application.Entities.Messages;
using Pelrivio.Application.Model.Channel;
using Pelrivio.Application.Model.Messages;
using Pelrivio.Application.State.Ref;

namespace Pelrivio.Application.Entities.Channels.Guilds;

/// <summary>
/// A guild's text channel; messages and pins go through the same requests as a DM's.
/// </summary>
public class GuildTextChannel : GuildNestedChannel<GuildTextChannel, TextChannelProperties>, ITextChannel
{
    internal GuildTextChannel(FluxerApplication fluxerApplication, CacheRef<Guild> guildRef)
        : base(fluxerApplication, guildRef) { }

    public Task<Message> SendMessageAsync(MessageCreate message)
    {
        return RequestBuilder.Messages.SendMessageAsync(FluxerApplication.MessageMapper, message);
    }

    public IAsyncEnumerable<IReadOnlyList<Message>> GetPinnedMessagesAsync(
        int limit = 100,
        int limitPerPage = 25,
        DateTimeOffset? before = null,
        CancellationToken cancellationToken = default
    )
    {
        return RequestBuilder.Messages.GetPinnedMessagesAsync(
            FluxerApplication.MessageMapper,
            limit,
            limitPerPage,
            before,
            cancellationToken
        );
    }
}
