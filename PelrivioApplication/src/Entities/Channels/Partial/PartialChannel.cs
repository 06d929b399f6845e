/*
 * Lightweight channel with only id, name, type and optional recipient usernames, exposed as an
 * IChannel.
 */
using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels;
using Pelrivio.Application.Common;
using Pelrivio.Application.State;

namespace Pelrivio.Application.Entities.Channels.Partial;

public class PartialChannel : IChannel, ICloneable<IChannel>
{
    internal PartialChannel() { }

    public Snowflake Id { get; init; }
    public required string Name { get; init; }
    public ChannelType Type { get; init; }

    public PartialChannelRecipient[]? Recipients { get; internal set; }

    public string DisplayName => Name;

    /// <summary>
    /// Formats only the Id, ignoring name and type.
    /// </summary>
    public string ToString(string format, IFormatProvider? formatProvider)
    {
        return Id.ToString(format, formatProvider);
    }

    public object Clone()
    {
        // Shallow copy: the clone shares the same Recipients array.
        return MemberwiseClone();
    }
}
