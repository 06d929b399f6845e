/*
 * Record holding a voice server's token, endpoint and connection id for a guild channel.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Gateway.Model.Data.Voice;

public record GatewayVoiceServer(string Token, string Endpoint, string ConnectionId, Snowflake GuildId, Snowflake ChannelId);
