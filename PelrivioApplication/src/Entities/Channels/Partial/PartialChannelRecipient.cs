/*
 * Recipient of a partial channel, carrying only its username.
 */
namespace Pelrivio.Application.Entities.Channels.Partial;

public class PartialChannelRecipient
{
    internal PartialChannelRecipient() { }

    public required string Username { get; init; }
}
