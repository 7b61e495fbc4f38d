/*
 * Holds the SQL adaptor's settings, read through the shared settings-section base: table names, a
 * default database name and script file names.
 */
using Common;


namespace Sql
{
    public class SqlAppSettings : CustomAppSettingsSectionBase<SqlAppSettings>
    {
        public string ContextTableName { get; set; }
        public string DataTableName { get; set; }
        public string DefaultDatabaseName { get; set; }
        public string DataTableScriptFileName { get; set; }
        public string DimensionTableScriptFileName { get; set; }
    }
}
