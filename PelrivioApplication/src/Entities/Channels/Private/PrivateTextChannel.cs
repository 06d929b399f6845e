using Pelrivio.Application.Entities.Messages;
using Pelrivio.Application.Entities.Users;
using Pelrivio.Application.Model.Messages;
using Pelrivio.Application.State.Ref;
using Pelrivio.Core.Types;
using Pelrivio.Rest.Channel;

namespace Pelrivio.Application.Entities.Channels.Private;

/// <summary>
/// A DM or group DM; its recipients are the cached users.
/// </summary>
public abstract class PrivateTextChannel : ITextChannel
{
    private readonly CacheRef<GlobalUser>[] _recipientsRef;

    internal PrivateTextChannel(FluxerApplication fluxerApplication, CacheRef<GlobalUser>[] recipientsRef)
    {
        FluxerApplication = fluxerApplication;
        _recipientsRef = recipientsRef;
    }

    internal FluxerApplication FluxerApplication { get; }

    internal ChannelRequestBuilder RequestBuilder => FluxerApplication.Rest.Channel(Id);

    public Snowflake Id { get; internal init; }

    /// <summary>
    /// The recipients' global names (else usernames), joined by commas.
    /// </summary>
    public virtual string DisplayName =>
        string.Join(", ", _recipientsRef.Select(r => r.Value.GlobalName ?? r.Value.Username));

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

    public string ToString(string? format, IFormatProvider? formatProvider)
    {
        return Id.ToString(format, formatProvider);
    }

    public object Clone()
    {
        return MemberwiseClone();
    }
}
