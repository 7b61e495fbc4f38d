/*
 * Holds configurable parallelism limits for loading Excel connections and refreshing links.
 */
namespace Excel
{
    public class ExcelAppSettings : Common.CustomAppSettingsSectionBase<ExcelAppSettings>
    {
        public int LoadConnectionsMaxDegreeOfParallelism
        {
            get; set;
        }

        public int ResfreshLinksMaxDegreeOfParallelism
        {
            get; set;
        }
    }
}
