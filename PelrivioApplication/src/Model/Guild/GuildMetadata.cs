using Pelrivio.Core.Types;

namespace Pelrivio.Application.Model.Guild;

/// <summary>
/// The little of a guild that an invite tells.
/// </summary>
public sealed record GuildMetadata(Snowflake Id, string Name, string? Icon);
