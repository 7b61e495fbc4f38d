/*
 * Lists the file extensions the application reads and writes, each with its leading dot, and tells
 * legacy report and template files apart by their suffix.
 */
using System;

namespace Common.Constants
{
    public static class FileExtensions
    {
        public const string Report = ".rapd";

        public const string Template = ".rapt";

        public const string ZipArchive = ".zip";

        public const string All = ".*";

        public const string DocM = ".docm";

        public const string DocX = ".docx";

        public const string Pdf = ".pdf";

        public const string Xls = ".xls";

        public const string XlsM = ".xlsm";

        public const string XlsX = ".xlsx";

        public const string Xbrl = ".xbrl";

        public const string Html = ".html";

        public const string Xhtml = ".xhtml";

        public const string Xml = ".xml";

        public const string LegacyReport = ".rad";

        public const string LegacyTemplate = ".rat";

        public const string Taxonomy = ".taxp";

        public const string TaxonomySet = ".taxps";

        /// <summary>
        /// Checks only the end of the path and ignores case: "Q1.RAD" and "x.rat" are legacy,
        /// "x.rapd" is not. A null path throws NullReferenceException.
        /// </summary>
        public static bool IsLegacyDocument(string filePath)
        {
            return filePath.EndsWith(LegacyReport, StringComparison.OrdinalIgnoreCase) || filePath.EndsWith(LegacyTemplate, StringComparison.OrdinalIgnoreCase);
        }
    }
}
