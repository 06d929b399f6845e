using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Users;

/// <summary>
/// The connected account itself, as USER_UPDATE sends it.
/// </summary>
public record UserPrivateReponse(Snowflake Id, string Username, string? Email);
