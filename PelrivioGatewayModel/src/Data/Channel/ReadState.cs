/*
 * Immutable per-channel record with a mention count and nullable last-message and last-pin
 * markers.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Gateway.Model.Data.Channel;

public record ReadState(Snowflake Id, int MentionCount, Snowflake? LastMessageId, DateTimeOffset? LastPinTimestamp);
