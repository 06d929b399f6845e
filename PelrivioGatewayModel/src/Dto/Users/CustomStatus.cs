/*
 * A user's custom status, whose Text may be null.
 */
namespace Pelrivio.Dto.Users;

public record CustomStatus(string? Text);
