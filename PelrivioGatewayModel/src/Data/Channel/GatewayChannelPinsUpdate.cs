/*
 * Immutable payload for a channel whose last pin timestamp may be null.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Gateway.Model.Data.Channel;

public record GatewayChannelPinsUpdate(Snowflake ChannelId, DateTimeOffset? LastPinTimestamp);
