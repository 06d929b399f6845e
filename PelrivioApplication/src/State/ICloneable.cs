namespace Pelrivio.Application.State;

/// <summary>
/// Marks a type whose Clone returns a T, so that a CacheRef can hold it.
/// </summary>
public interface ICloneable<T> : ICloneable;
