/*
 * Enumerates three table data adaptor kinds.
 */
namespace Services.Contracts.CalculationAdaptor
{
    public enum TableDataAdaptorType
    {
        /// <summary>
        /// Explicitly 0, so Manual is the value of default(TableDataAdaptorType).
        /// </summary>
        Manual = 0,
        ExcelNamedRange,
        Sql
    }
}
