/*
 * Immutable payload that identifies a single channel only by its snowflake ID.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Gateway.Model.Data.Channel;

public record GatewayChannelId(Snowflake ChannelId);
