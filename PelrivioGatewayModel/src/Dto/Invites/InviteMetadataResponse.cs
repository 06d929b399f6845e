/*
 * An invite with its guild, channel, creator and limits. Inviter and ExpiresAt may be null, and
 * the two counts default to 0 when they are absent.
 */
using Pelrivio.Dto.Channels;
using Pelrivio.Dto.Guilds;
using Pelrivio.Dto.Users;

namespace Pelrivio.Dto.Invites;

public record InviteMetadataResponse(
    string Code,
    GuildResponse Guild,
    ChannelResponse Channel,
    UserPartialResponse? Inviter,
    DateTimeOffset CreatedAt,
    int MaxAge,
    int MaxUses,
    int Uses,
    bool Temporary,
    DateTimeOffset? ExpiresAt,
    int MemberCount = 0,
    int PresenceCount = 0);
