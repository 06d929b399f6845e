using Pelrivio.Core.Types;

namespace Pelrivio.Application.Entities.Guilds;

/// <summary>
/// A unicode emoji has no id; a custom one has its id and name.
/// </summary>
public interface IEmoji
{
    Snowflake? Id { get; }
    string Name { get; }
}

public sealed record Emoji(Snowflake? Id, string Name) : IEmoji;
