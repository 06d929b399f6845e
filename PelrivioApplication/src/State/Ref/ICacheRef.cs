using Pelrivio.Core.Types;

namespace Pelrivio.Application.State.Ref;

/// <summary>
/// A cached entity by id, whatever its type.
/// </summary>
public interface ICacheRef
{
    Snowflake Id { get; }
    object Value { get; }
}

/// <summary>
/// A cached entity by id; Value is the current one.
/// </summary>
public interface ICacheRef<T> : ICacheRef
    where T : class
{
    new T? Value { get; }

    object ICacheRef.Value => Value!;
}
