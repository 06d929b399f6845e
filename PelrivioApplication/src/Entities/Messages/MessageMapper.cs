using Pelrivio.Application.Entities.Guilds;
using Pelrivio.Application.Model.Guild;
using Pelrivio.Application.Model.Messages;
using Pelrivio.Application.Model.Messages.Embeds;
using Pelrivio.Dto.Channels.Text.Messages;

namespace Pelrivio.Application.Entities.Messages;

internal sealed class MessageMapper
{
    private readonly FluxerApplication _fluxerApplication;

    public MessageMapper(FluxerApplication fluxerApplication)
    {
        _fluxerApplication = fluxerApplication;
    }

    /// <summary>
    /// The author goes into the users cache; the message holds its ref.
    /// </summary>
    public Message MapFromResponse(MessageResponse response)
    {
        return new Message
        {
            Id = response.Id,
            ChannelId = response.ChannelId,
            Author = _fluxerApplication.CacheUser(response.Author),
            Content = response.Content,
            CreatedAt = response.Timestamp,
            EditedAt = response.EditedTimestamp,
            MessageReference = response.MessageReference is { } reference
                ? new MessageReference
                {
                    MessageId = reference.MessageId,
                    GuildId = reference.GuildId,
                    ChannelId = reference.ChannelId,
                    Type = (MessageReferenceType)reference.Type
                }
                : null,
            MessageSnapshots = [.. (response.MessageSnapshots ?? []).Select(MapSnapshot)],
            Reactions =
            [
                .. (response.Reactions ?? []).Select(r => new Reaction
                {
                    Emoji = new Emoji(r.Emoji.Id, r.Emoji.Name),
                    Count = r.Count,
                    Me = r.Me
                })
            ]
        };
    }

    private static MessageSnapshot MapSnapshot(MessageSnapshotResponse snapshot)
    {
        return new MessageSnapshot
        {
            Content = snapshot.Content,
            CreatedAt = snapshot.Timestamp,
            EditedAt = snapshot.EditedTimestamp,
            Mentions = snapshot.Mentions,
            MentionRoles = snapshot.MentionRoles,
            Embeds = [.. snapshot.Embeds.Select(e => new Embed(e.Title, e.Description, e.Url))],
            Attachments = [.. snapshot.Attachments.Select(a => new Attachment(a.Id, a.Filename, a.Url, a.Size))],
            Stickers = [.. snapshot.Stickers.Select(s => new Sticker(s.Id, s.Name))],
            Flags = (MessageFlags)snapshot.Flags,
            Type = (MessageType)snapshot.Type
        };
    }
}
