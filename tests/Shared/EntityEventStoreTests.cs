/*
 * Checks that a document's EntityCreatedEvent reaches handlers registered for that type and for
 * the document's EntityChangedEvent, but not the update handler. A product event must reach none
 * of the document handlers.
 */
using Shared.Data.Entities;
using Shared.Events;

namespace Shared.Tests.Shared;

public class EntityEventStoreTests
{
    [Fact]
    public void DeliversToHandlersOfTheEventsTypeAndOfItsBase()
    {
        var store = new EntityEventStore();
        var changed = new List<object>();
        var created = new List<object>();
        var updated = new List<object>();
        store.RegisterHandler<EntityChangedEvent<Document>>(changed.Add);
        store.RegisterHandler<EntityCreatedEvent<Document>>(created.Add);
        store.RegisterHandler<EntityUpdatedEvent<Document>>(updated.Add);

        var creation = new EntityCreatedEvent<Document>(new Document());
        store.Publish(creation);
        store.Publish(new EntityChangedEvent<Product>(new Product()));

        Assert.Same(creation, Assert.Single(changed));
        Assert.Same(creation, Assert.Single(created));
        Assert.Empty(updated);
    }
}
