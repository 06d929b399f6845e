/*
 * A relationship with another user; its Type is a plain int.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Users.Relationships;

public record RelationshipResponse(Snowflake Id, int Type, UserPartialResponse User);
