namespace Pelrivio.Application.Common;

/// <summary>
/// One page of items; Next is the cursor of the following page, null on the last one.
/// </summary>
public sealed record Page<TCursor, TItem>(TCursor? Next, IReadOnlyList<TItem> Items)
    where TCursor : struct;
