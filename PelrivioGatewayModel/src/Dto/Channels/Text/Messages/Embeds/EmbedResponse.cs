/*
 * An embed whose fields may each be absent, so all of them are nullable.
 */
namespace Pelrivio.Dto.Channels.Text.Messages.Embeds;

public record EmbedResponse(string? Title, string? Description, string? Url);
