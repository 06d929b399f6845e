/*
 * The user's status and locale, read from USER_SETTINGS_UPDATE.
 */
namespace Pelrivio.Dto.Users.Settings;

public record UserSettings(UserStatus Status, string? Locale);
