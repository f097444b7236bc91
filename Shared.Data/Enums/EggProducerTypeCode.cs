namespace Shared.Data.Enums
{
    /// <summary>
    /// Who produced the eggs of a supply: an outside supplier, one of the company's farms, or a
    /// free-range producer.
    /// </summary>
    public enum EggProducerTypeCode
    {
        External,
        Farm,
        Free
    }
}
