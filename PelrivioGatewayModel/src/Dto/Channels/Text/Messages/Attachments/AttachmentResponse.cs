/*
 * A file attached to a message, with its download Url and its Size.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Dto.Channels.Text.Messages.Attachments;

public record AttachmentResponse(Snowflake Id, string Filename, string Url, int Size);
