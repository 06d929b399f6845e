using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Users;

/// <summary>
/// GlobalName is the display name the user chose; it is null when they kept the username.
/// </summary>
public record UserPartialResponse(Snowflake Id, string Username, string? GlobalName = null);
