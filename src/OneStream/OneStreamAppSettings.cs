/*
 * Typed settings section for the OneStream adaptor, read through Current; AllowCommonUserLogin is
 * read by the log-in dialog.
 */
namespace OneStream
{
    using Common;

    public class OneStreamAppSettings : CustomAppSettingsSectionBase<OneStreamAppSettings>
    {
        public string DefaultConnectionName { get; set; }

        public int CellsPerRequest { get; set; }

        public bool AllowCommonUserLogin { get; set; }

        public bool UseBuffer { get; set; }
    }
}
