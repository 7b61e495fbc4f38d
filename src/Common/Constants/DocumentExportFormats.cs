/*
 * Export format keys, mostly file extensions. InlineXbrl maps to "html", and Print is the one key
 * that is not a file extension.
 */
namespace Common.Constants
{
    public static class DocumentExportFormats
    {
        public const string Pdf = "pdf";
        public const string Docx = "docx";
        public const string Xbrl = "xbrl";
        public const string InlineXbrl = "html";
        public const string Print = "print";
        public const string XHtml = "xhtml";
        public const string Zip = "zip";
    }
}
