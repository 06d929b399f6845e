using Pelrivio.Core.Types;

namespace Pelrivio.Application.Model.Guild;

public sealed record Sticker(Snowflake Id, string Name);
