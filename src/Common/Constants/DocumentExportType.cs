/*
 * Export kinds. Package is pinned to 0, and the others follow as 1 and 2.
 */
namespace Common.Constants
{
    public enum DocumentExportType
    {
        Package = 0,
        PackageReport,
        XHtml
    }
}
