using Pelrivio.Application.State;
using Pelrivio.Core.Types;

namespace Pelrivio.Application.Entities.Channels;

public interface IChannel : IFormattable, ICloneable<IChannel>
{
    Snowflake Id { get; }
    string DisplayName { get; }
}
