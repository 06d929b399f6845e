using Pelrivio.Application.Entities.Channels;

namespace Pelrivio.Commands;

/// <summary>
/// What a command's handler needs to answer: the channel the command came from, its guild (null in
/// a private channel) and the words after the command's name.
/// </summary>
public sealed record CommandContext(ITextChannel Channel, ulong? GuildId, string[] Arguments);
