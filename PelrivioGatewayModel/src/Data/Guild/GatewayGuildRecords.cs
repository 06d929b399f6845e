using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels;
using Pelrivio.Dto.Guilds;
using Pelrivio.Dto.Guilds.Emoji;
using Pelrivio.Dto.Users;

namespace Pelrivio.Gateway.Model.Data.Guild;

/// <summary>
/// A guild as GUILD_CREATE sends it, with its channels and emojis.
/// </summary>
public record GatewayGuildCreate(Snowflake Id, string Name, string? Icon, Snowflake OwnerId, ChannelResponse[] Channels, GuildEmojiResponse[] Emojis)
    : GuildResponse(Id, Name, Icon, OwnerId);

public record GatewayGuildDelete(Snowflake Id, bool? Unavailable);

public record GatewayGuildMemberDelete(Snowflake GuildId, UserPartialResponse User);

/// <summary>
/// Serialized through the hand-written metadata in GatewayJsonContext.HandWritten.cs.
/// </summary>
public record GatewayBanData(Snowflake GuildId, GatewayBanUser User);

public record GatewayBanUser(Snowflake Id);

/// <summary>
/// Emojis is the full current set. Serialized through GatewayJsonContext.HandWritten.cs.
/// </summary>
public record GatewayEmojiUpdate(Snowflake GuildId, GuildEmojiResponse[] Emojis);

public record GatewayPassiveUpdate(Snowflake GuildId, ChannelResponse[] Channels);
