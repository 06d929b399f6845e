/*
 * Immutable payload that carries a whole batch of channel responses in one array.
 */
using Pelrivio.Dto.Channels;

namespace Pelrivio.Gateway.Model.Data.Channel;

public record GatewayBulkChannelUpdate(ChannelResponse[] Channels);
