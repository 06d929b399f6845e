namespace Pelrivio.Application.Common;

/// <summary>
/// Fetches pages one by one from start, up to limit items in total; a null page or a page without
/// a next cursor ends it.
/// </summary>
public sealed class PagedRequest<TItem, TCursor> : IAsyncEnumerable<IReadOnlyList<TItem>>
    where TCursor : struct
{
    private readonly int _limit;
    private readonly TCursor? _start;
    private readonly Func<TCursor?, Task<Page<TCursor, TItem>?>> _fetch;

    public PagedRequest(int limit, TCursor? start, Func<TCursor?, Task<Page<TCursor, TItem>?>> fetch)
    {
        _limit = limit;
        _start = start;
        _fetch = fetch;
    }

    public async IAsyncEnumerator<IReadOnlyList<TItem>> GetAsyncEnumerator(CancellationToken cancellationToken = default)
    {
        var remaining = _limit;
        var cursor = _start;
        while (remaining > 0 && await _fetch(cursor) is { } page)
        {
            IReadOnlyList<TItem> items = page.Items.Count > remaining ? [.. page.Items.Take(remaining)] : page.Items;
            remaining -= items.Count;
            yield return items;
            if (page.Next is null)
            {
                yield break;
            }
            cursor = page.Next;
        }
    }
}
