/*
 * Byte-backed enum naming the export document formats.
 */
using Common.Helpers;

namespace Data
{
    public enum ExportDocumentType : byte
    {
        /// <summary>
        /// Zero, the type's default value, stands for no format.
        /// </summary>
        [IgnoreEnumMember]
        NotSet = 0,
        Xhtml = 1,
        Xbrl = 2
    }
}
