namespace Shared.Data.Entities
{
    /// <summary>
    /// Base of every stored entity. Id stays null until the entity is saved.
    /// </summary>
    public abstract class BaseDBEntity
    {
        public Guid? Id { get; set; }
    }
}
