/*
 * Holds a reaction's emoji plus a count and a Me flag that only this assembly can update.
 */
using Pelrivio.Application.Entities.Guilds;

namespace Pelrivio.Application.Entities.Messages;

public class Reaction {
    public required IEmoji Emoji { get; init; }
    public int Count { get; internal set; }
    public bool Me { get; internal set; }
}
