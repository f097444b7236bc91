using System.ComponentModel;
using System.Globalization;

namespace Shared.Wpf.GroupDescriptions;

/// <summary>
/// Groups items of a collection view by an entity they refer to, where two entities with the same
/// key count as the same group even when they are different instances (for example loaded twice).
/// </summary>
/// <typeparam name="TItem">The type of the grouped items.</typeparam>
/// <typeparam name="TEntity">The type of the entity the items are grouped by.</typeparam>
/// <typeparam name="TKey">The type of the key that identifies an entity.</typeparam>
/// <param name="entitySelector">Gives the entity of an item.</param>
/// <param name="keySelector">Gives the key of an entity.</param>
public class EntityByKeyGroupDescription<TItem, TEntity, TKey>(
    Func<TItem, TEntity> entitySelector,
    Func<TEntity, TKey> keySelector) : GroupDescription
{
    /// <summary>
    /// The first entity seen for each key; it is the group name of every item whose entity has that key.
    /// </summary>
    private readonly List<TEntity> _groupEntities = [];

    /// <summary>
    /// Returns the group name of an item: the first entity seen with the key of the item's entity,
    /// so that the group header can still show the entity.
    /// </summary>
    /// <returns>The entity that names the group, or <c>null</c> when the item is not a
    /// <typeparamref name="TItem"/> or has no entity.</returns>
    public override object? GroupNameFromItem(object item, int level, CultureInfo culture)
    {
        if (item is not TItem typedItem)
        {
            return null;
        }

        TEntity entity = entitySelector(typedItem);
        if (entity is null)
        {
            return null;
        }

        TKey key = keySelector(entity);
        // A list scanned by key rather than a dictionary, so that a null key is a key like any other.
        foreach (TEntity groupEntity in _groupEntities)
        {
            if (EqualityComparer<TKey>.Default.Equals(keySelector(groupEntity), key))
            {
                return groupEntity;
            }
        }

        _groupEntities.Add(entity);
        return entity;
    }

    /// <summary>
    /// Returns whether a group name and an item's group name stand for the same group: two entities
    /// match when their keys are equal; other names are compared with <see cref="object.Equals(object, object)"/>.
    /// </summary>
    public override bool NamesMatch(object? groupName, object? itemName)
    {
        if (groupName is TEntity groupEntity && itemName is TEntity itemEntity)
        {
            return EqualityComparer<TKey>.Default.Equals(keySelector(groupEntity), keySelector(itemEntity));
        }

        return Equals(groupName, itemName);
    }
}
