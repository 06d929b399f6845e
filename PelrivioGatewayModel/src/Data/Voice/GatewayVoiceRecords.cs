using Pelrivio.Core.Types;

namespace Pelrivio.Gateway.Model.Data.Voice;

/// <summary>
/// ChannelId is null once the user has left voice.
/// </summary>
public record VoiceStateResponse(Snowflake? GuildId, Snowflake? ChannelId, Snowflake UserId, bool Mute, bool Deaf, bool SelfMute, bool SelfDeaf);

public record GatewayCallSchema(Snowflake ChannelId, Snowflake[] Ringing);
