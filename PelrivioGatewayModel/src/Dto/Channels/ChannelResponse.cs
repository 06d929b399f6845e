using Pelrivio.Core.Types;
using Pelrivio.Dto.Users;

namespace Pelrivio.Dto.Channels;

/// <summary>
/// One shape for every channel type: guild channels carry GuildId, Name and ParentId (and a link
/// channel its Url), private channels carry Recipients, and a group DM its owner, icon and nicks.
/// </summary>
public record ChannelResponse(
    Snowflake Id,
    ChannelType Type,
    Snowflake? GuildId = null,
    string? Name = null,
    Snowflake? ParentId = null,
    string? Url = null,
    UserPartialResponse[]? Recipients = null,
    Snowflake? OwnerId = null,
    string? Icon = null,
    Dictionary<string, string>? Nicks = null);
