/*
 * Grid export formats stored in a byte, each tied to a localized name key plus literal extension
 * text such as "(.xlsx)".
 */
using Common.Extensions;
using Common.Helpers;

namespace Data
{
    public enum GridViewExportFormat : byte
    {
        /// <summary>
        /// Values run 0 to 6 in declaration order, so xlsx is 0 and the default.
        /// </summary>
        [LocalizableDescription(nameof(Properties.Resources.GridViewFormatMicrosoftExcel), "(.xlsx)")]
        xlsx,

        [LocalizableDescription(nameof(Properties.Resources.GridViewFormatExcelML), "(.xml)")]
        xml,

        [LocalizableDescription(nameof(Properties.Resources.GridViewFormatMicrosoftWord), "(.doc)")]
        doc,

        [LocalizableDescription(nameof(Properties.Resources.GridViewFormatCommaSeparatedValue), "(.csv)")]
        csv,

        [LocalizableDescription(nameof(Properties.Resources.GridViewFormatAdobePDFDocument), "(.pdf)")]
        pdf,

        // Other versions' files use Html and Xls (032's ExportGridDialog).
        [LocalizableDescription(nameof(Properties.Resources.GridViewFormatHtml), "(.html)")]
        Html,

        /// <summary>
        /// Shares the resource key of xlsx, so the two Excel entries differ only in their extension
        /// text.
        /// </summary>
        [LocalizableDescription(nameof(Properties.Resources.GridViewFormatMicrosoftExcel), "(.xls)")]
        Xls
    }
}
