namespace Common
{
    /// <summary>
    /// Settings section for Inline XBRL export, loaded once through Current.
    /// </summary>
    public class InlineXbrlExportAppSettings
        : CustomAppSettingsSectionBase<InlineXbrlExportAppSettings>
    {
        /// <summary>
        ///     Gets or sets a value indicating whether we use paged export or inline export for Inline XBRL reports.
        /// </summary>
        public bool UsePagedExport
        {
            get;
            set;
        }

        /// <summary>
        ///     Use inline XBRL output the current screen DPI instead of the way it is rendered.
        /// </summary>
        public bool UseCurrentScreenResolution
        {
            get;
            set;
        }
    }
}
