namespace Shared.Events;

/// <summary>
/// An entity was created, updated or deleted. Handlers of this type also receive the more
/// specific created and updated events.
/// </summary>
public class EntityChangedEvent<T>(T entity)
{
    public T Entity { get; } = entity;
}

public class EntityCreatedEvent<T>(T entity) : EntityChangedEvent<T>(entity);

public class EntityUpdatedEvent<T>(T entity) : EntityChangedEvent<T>(entity);
