using Pelrivio.Core.Types;

namespace Pelrivio.Application.Entities.Users;

public interface IUser
{
    Snowflake Id { get; }
    string Username { get; }
}
