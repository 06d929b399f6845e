using Pelrivio.Application.State;
using Pelrivio.Core.Types;

namespace Pelrivio.Application.Entities.Users;

/// <summary>
/// GlobalName is the display name the user chose; null when they kept the username.
/// </summary>
public class GlobalUser : IUser, ICloneable<GlobalUser>
{
    internal GlobalUser() { }

    public Snowflake Id { get; init; }
    public required string Username { get; init; }
    public string? GlobalName { get; init; }

    public object Clone()
    {
        return MemberwiseClone();
    }
}
