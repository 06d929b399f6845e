namespace Pelrivio.Dto.Channels.Text.Messages;

/// <summary>
/// One page of pins, newest first; HasMore is true while older pins remain.
/// </summary>
public record ChannelPinsResponse(PinnedMessageResponse[] Items, bool HasMore);

public record PinnedMessageResponse(DateTimeOffset PinnedAt, MessageResponse Message);
