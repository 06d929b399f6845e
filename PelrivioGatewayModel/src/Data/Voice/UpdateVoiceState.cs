/*
 * Carries a voice state for a guild channel as a record that is also a GatewayEvent.
 */
using Pelrivio.Core.Types;
using Pelrivio.Dto.Guilds.Members;

namespace Pelrivio.Gateway.Model.Data.Voice;

/// <summary>
/// Only the first four values are required; the self flags default to false, and the stream keys
/// and member default to null.
/// </summary>
public record UpdateVoiceState(
    Snowflake GuildId,
    Snowflake ChannelId,
    bool Mute,
    bool Deaf,
    bool SelfMute = false,
    bool SelfDeaf = false,
    bool SelfVideo = false,
    bool SelfStream = false,
    bool IsMobile = false,
    string[]? ViewerStreamKeys = null,
    GuildMemberResponse? Member = null) : GatewayEvent;
