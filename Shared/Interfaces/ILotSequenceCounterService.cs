namespace Shared.Interfaces;

public interface ILotSequenceCounterService
{
    /// <summary>
    /// Takes the next number of the lot sequence of that date. A null lot type or location
    /// counts across all of them.
    /// </summary>
    Task<int> GetNextSequenceNumberAsync(Guid? lotTypeId, Guid? locationId, DateTime date);
}
