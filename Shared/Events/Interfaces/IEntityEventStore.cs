namespace Shared.Events.Interfaces;

public interface IEntityEventStore
{
    /// <summary>
    /// The handler receives every published event that is a TEvent, subclasses included.
    /// </summary>
    void RegisterHandler<TEvent>(Action<TEvent> handler);

    void Publish<TEvent>(TEvent entityEvent) where TEvent : notnull;
}
