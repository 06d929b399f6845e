/*
 * Per-guild user settings; GuildId is nullable and Muted is a flag.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Users.GuildSettings;

public record UserGuildSettingsResponse(Snowflake? GuildId, bool Muted);
