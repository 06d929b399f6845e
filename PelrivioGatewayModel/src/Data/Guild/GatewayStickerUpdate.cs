/*
 * Immutable positional record pairing a guild's identifier with an array of sticker responses.
 */
using Pelrivio.Core.Types;
using Pelrivio.Dto.Guilds.Stickers;

namespace Pelrivio.Gateway.Model.Data.Guild;

public record GatewayStickerUpdate(Snowflake GuildId, GuildStickerResponse[] Stickers);
