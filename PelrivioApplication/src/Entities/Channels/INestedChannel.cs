using Pelrivio.Application.Entities.Channels.Guilds;

namespace Pelrivio.Application.Entities.Channels;

/// <summary>
/// A guild channel that can sit under a category.
/// </summary>
public interface INestedChannel : IChannel
{
    GuildCategory? Parent { get; }
}
