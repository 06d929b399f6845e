namespace Pelrivio.Core.Events;

public interface IHandlerContainer {
    /// <summary>
    /// Calls every handler with the event's data and completes when all of them have.
    /// </summary>
    Task CallHandlersAsync(object data);
}

/// <summary>
/// The handlers of one event whose data is a T. Handlers can be added and removed while the event
/// is being raised; a call sees the handlers present when it starts.
/// </summary>
public sealed class HandlerContainer<T> : IHandlerContainer {
    private readonly Lock _lock = new();
    private Func<T, Task>? _handlers;

    public void InsertDelegate(Func<T, Task>? handler) {
        lock (_lock) _handlers += handler;
    }

    public void RemoveDelegate(Func<T, Task>? handler) {
        lock (_lock) _handlers -= handler;
    }

    public Task CallHandlersAsync(object data) =>
        Task.WhenAll((_handlers?.GetInvocationList() ?? []).Select(h => Task.Run(() => ((Func<T, Task>)h)((T)data))));
}

/// <summary>
/// The handlers of an event that carries no data.
/// </summary>
public sealed class HandlerContainer : IHandlerContainer {
    private readonly Lock _lock = new();
    private Func<Task>? _handlers;

    public void InsertDelegate(Func<Task>? handler) {
        lock (_lock) _handlers += handler;
    }

    public void RemoveDelegate(Func<Task>? handler) {
        lock (_lock) _handlers -= handler;
    }

    public Task CallHandlersAsync(object data) =>
        Task.WhenAll((_handlers?.GetInvocationList() ?? []).Select(h => Task.Run((Func<Task>)h)));
}
