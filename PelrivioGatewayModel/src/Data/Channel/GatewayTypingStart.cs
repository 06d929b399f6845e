/*
 * Immutable payload with channel, user, optional guild ID and member, whose Timestamp property is
 * serialized through JsonEpochTimeConverter instead of the default DateTimeOffset format.
 */
using System.Text.Json.Serialization;
using Pelrivio.Core.Types;
using Pelrivio.Dto.Guilds.Members;
using Pelrivio.Gateway.Json;

namespace Pelrivio.Gateway.Model.Data.Channel;

public record GatewayTypingStart(
    Snowflake ChannelId,
    Snowflake UserId,
    [property: JsonConverter(typeof(JsonEpochTimeConverter))]
    DateTimeOffset Timestamp,
    Snowflake? GuildId,
    GuildMemberResponse Member);
