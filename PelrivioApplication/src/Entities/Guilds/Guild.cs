using Pelrivio.Application.State;
using Pelrivio.Core.Types;

namespace Pelrivio.Application.Entities.Guilds;

/// <summary>
/// Name is null while only the id is known, until the guild's own data arrives.
/// </summary>
public class Guild : ICloneable<Guild>
{
    internal Guild() { }

    public Snowflake Id { get; init; }
    public string? Name { get; init; }

    public object Clone()
    {
        return MemberwiseClone();
    }
}
