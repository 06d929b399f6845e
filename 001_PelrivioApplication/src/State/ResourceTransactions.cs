using System.Collections.Concurrent;
using Pelrivio.Core.Types;

namespace Pelrivio.Application.State;

internal sealed class ResourceTransactions<T>
{
    public Task<T> BeginAsync(Snowflake id, Func<Task<T>> transaction, CancellationToken cancellationToken = default)
    {
        // Concurrent callers for the same id share one running task; GetOrAdd may still invoke the
        // factory twice under a race, and only one result is stored.
        return _activeTransactions.GetOrAdd(id, async snow =>
        {
            try
            {
                return await transaction();
            }
            finally
            {
                // Removing the entry once the task finishes lets the next call for this id start a
                // fresh transaction.
                _activeTransactions.TryRemove(snow, out _);
            }
        });
    }

    private readonly ConcurrentDictionary<Snowflake, Task<T>> _activeTransactions = [];
}
