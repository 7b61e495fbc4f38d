/*
 * Names the grid an export came from: panes, plus one entry per data adaptor kind. NotSet is 0,
 * the value of an unassigned field.
 */
namespace Common
{
    public enum GridViewExportSource
    {
        NotSet,
        Validation,
        CustomValidation,
        MappingPane,
        Tags,
        Containers,
        Messages,
        RefreshLinks,
        Essbase,
        ExcelAddress,
        ExcelLookup,
        ExcelNamedRange,
        Hfm,
        Hfm11123,
        NetSuite,
        OneStream,
        Calculation,
        ReportVariable
    }
}
