/*
 * The body for sending a message; Content is its only field and may be null.
 */
namespace Pelrivio.Dto.Channels.Text.Messages;

public record MessageCreateRequest(string? Content);
