using Pelrivio.Application.Entities.Users;
using Pelrivio.Application.State.Ref;
using Pelrivio.Core.Types;

namespace Pelrivio.Application.Entities.Messages;

/// <summary>
/// A message as the channel holds it; Author is the cached user. A forward carries its original in
/// MessageSnapshots.
/// </summary>
public class Message
{
    internal Message() { }

    public Snowflake Id { get; init; }
    public Snowflake ChannelId { get; init; }
    public required CacheRef<GlobalUser> Author { get; init; }
    public required string Content { get; init; }
    public DateTimeOffset CreatedAt { get; init; }
    public DateTimeOffset? EditedAt { get; init; }
    public MessageReference? MessageReference { get; init; }
    public MessageSnapshot[] MessageSnapshots { get; init; } = [];
    public Reaction[] Reactions { get; init; } = [];
}
