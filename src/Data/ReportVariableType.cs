/*
 * Byte-backed report variable kinds, from a user-entered value through names, period headings,
 * entity, scale and unit to a data adaptor config value.
 */
namespace Data
{
    public enum ReportVariableType : byte
    {
        UserEntered,
        ReportName,
        CurrentPeriodHeading,
        PriorPeriodHeading,
        DefaultReportEntityName,
        DefaultReportEntityIdentifier,
        DefaultReportCurrency,
        DefaultReportScale,
        EntityName,
        EntityIdentifier,
        PeriodStartDate,
        PeriodEndDate,
        Scale,
        Unit,
        DataAdaptorConfigValue
    }
}
