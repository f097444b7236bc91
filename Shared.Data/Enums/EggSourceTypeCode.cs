namespace Shared.Data.Enums
{
    /// <summary>
    /// Unique list of supplier / company egg origins.
    /// </summary>
    public enum EggSourceTypeCode
    {
        /// <summary>
        /// EggSource.Id uses member names, not numbers, so renaming a member changes derived Ids.
        /// </summary>
        Internal = 0,
        External = 1
    }
}
