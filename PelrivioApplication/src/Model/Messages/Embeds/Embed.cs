namespace Pelrivio.Application.Model.Messages.Embeds;

public sealed record Embed(string? Title, string? Description, string? Url);
