using Pelrivio.Core.Types;

namespace Pelrivio.Application.Model.Messages;

/// <summary>
/// A file on a message; Size is in bytes.
/// </summary>
public sealed record Attachment(Snowflake Id, string Filename, string Url, int Size);
