using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Channels.Text.Messages.Reactions;

public record ReactionResponse(ReactionEmojiResponse Emoji, int Count, bool Me);

/// <summary>
/// A unicode emoji has no id; a custom one has its id and name.
/// </summary>
public record ReactionEmojiResponse(Snowflake? Id, string Name, bool Animated = false);
