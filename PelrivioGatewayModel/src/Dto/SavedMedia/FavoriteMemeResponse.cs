/*
 * A saved meme, sent by FAVORITE_MEME_CREATE and FAVORITE_MEME_UPDATE.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Dto.SavedMedia;

public record FavoriteMemeResponse(Snowflake Id, string Name, string Url);
