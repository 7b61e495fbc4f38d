/*
 * Holds integer HFM settings for connection retries and parallel link refresh, read through the
 * settings base class.
 */
using Common;

namespace HFM
{
    public class HfmAppSettings : CustomAppSettingsSectionBase<HfmAppSettings>
    {
        public int ConnectionRetriesCount { get; set; }
        public int RefreshLinksMaxDegreeOfParallelism { get; set; }
        public int RefreshLinksMinimumItemsPerParallel { get; set; }
    }
}
