/*
 * Keeps registered handlers in one list guarded by a lock; Publish matches each handler's
 * registered type against the event's runtime type.
 */
using Shared.Events.Interfaces;

namespace Shared.Events;

/// <summary>
/// In-process event store. Handlers run on the publishing thread, in the order they were
/// registered.
/// </summary>
public class EntityEventStore : IEntityEventStore
{
    private readonly List<(Type EventType, Action<object> Handler)> _handlers = [];
    private readonly Lock _lock = new();

    public void RegisterHandler<TEvent>(Action<TEvent> handler)
    {
        lock (_lock)
        {
            _handlers.Add((typeof(TEvent), evt => handler((TEvent)evt)));
        }
    }

    public void Publish<TEvent>(TEvent entityEvent) where TEvent : notnull
    {
        List<(Type EventType, Action<object> Handler)> handlers;
        lock (_lock)
        {
            // Copying the list under the lock lets handlers register others while publishing
            // without changing the list being walked; those run from the next publish.
            handlers = [.. _handlers];
        }

        foreach (var (eventType, handler) in handlers)
        {
            if (eventType.IsInstanceOfType(entityEvent))
            {
                handler(entityEvent);
            }
        }
    }
}
