using System.Collections.Concurrent;
using Pelrivio.Core.Types;

namespace Pelrivio.Application.State;

internal sealed class ResourceTransactions<T>
{
    public async Task<T> BeginAsync(Snowflake id, Func<Task<T>> transaction, CancellationToken cancellationToken = default)
    {
        // Concurrent callers for the same id share one running task; GetOrAdd may still invoke the
        // factory twice under a race, and only one result is stored.
        var task = _activeTransactions.GetOrAdd(id, _ => transaction());
        try
        {
            return await task;
        }
        finally
        {
            // Removing the stored entry once its task finishes lets the next call for this id start
            // a fresh transaction; an entry stored since for the id is left in place.
            _activeTransactions.TryRemove(KeyValuePair.Create(id, task));
        }
    }

    private readonly ConcurrentDictionary<Snowflake, Task<T>> _activeTransactions = [];
}
