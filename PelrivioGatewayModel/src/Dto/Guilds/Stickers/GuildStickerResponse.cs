using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Guilds.Stickers;

/// <summary>
/// Also the sticker items that a message carries.
/// </summary>
public record GuildStickerResponse(Snowflake Id, string Name);
