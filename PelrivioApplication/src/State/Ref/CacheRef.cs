/*
 * Keeps a cached value behind a fixed id, so the value can be replaced atomically while holders
 * keep the same reference object. A second type gives an untyped reference a typed view.
 */
using Pelrivio.Core.Types;

namespace Pelrivio.Application.State.Ref;

public class CacheRef<T> : IEquatable<CacheRef<T>>, ICacheRef<T>
    where T : class, ICloneable<T>
{

    private T _value;

    public CacheRef(Snowflake id, T initialValue)
    {
        _value = initialValue;
        Id = id;
    }

    public Snowflake Id { get; }

    public T Value => _value;

    /// <summary>
    /// Replaces the stored reference atomically, so readers of Value see either the old or the new
    /// object.
    /// </summary>
    internal void Swap(T newValue)
    {
        Interlocked.Exchange(ref _value, newValue);
    }

    public bool Equals(CacheRef<T>? other)
    {
        // Two refs are equal only when their ids match and their current values compare equal by
        // T's default comparer.
        return Id.Equals(other?.Id) && EqualityComparer<T>.Default.Equals(_value, other!._value);
    }

    public override bool Equals(object? obj)
    {
        return obj is CacheRef<T> other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Only the id: the value is swapped in place, and the hash must not change with it.
        return Id.GetHashCode();
    }

    public static bool operator ==(CacheRef<T>? left, CacheRef<T>? right) => left?.Equals(right) ?? right is null;
    public static bool operator !=(CacheRef<T>? left, CacheRef<T>? right) => !(left == right);


}

internal readonly struct CacheRefCast<T> : ICacheRef<T> where T : class
{
    public CacheRefCast(ICacheRef @ref)
    {
        Ref = @ref;
    }

    public Snowflake Id => Ref.Id;

    /// <summary>
    /// Yields null when the underlying value is not a T.
    /// </summary>
    public T? Value => Ref.Value as T;

    internal readonly ICacheRef Ref;
}
