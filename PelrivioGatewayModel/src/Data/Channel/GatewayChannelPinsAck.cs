/*
 * Immutable payload that pairs a channel ID with a required, non-nullable timestamp.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Gateway.Model.Data.Channel;

public record GatewayChannelPinsAck(Snowflake ChannelId, DateTimeOffset Timestamp);
