/*
 * Presence states with implicit values, from Online = 0 to Invisible = 3.
 */
namespace Pelrivio.Dto.Users;

public enum UserStatus {
    Online,
    Idle,
    Dnd,
    Invisible
}
