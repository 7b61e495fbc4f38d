/*
 * Declares folder, save and open path pickers whose file types come either from PathFilter flags
 * or from a raw filter string. Save and open methods return the chosen path as a string.
 * TrySelectFolder reports success as a bool and passes the path out.
 */
using System;


namespace Services.Application.Contracts
{
    /// <summary>
    /// Flags can be combined with bitwise OR. For example, ReportFile | TemplateFile equals 3.
    /// </summary>
    [Flags]
    public enum PathFilter
    {
        /// <summary>
        /// Each member is a distinct power of two, one bit per file type, up to 1 &lt;&lt; 11 =
        /// 2048, so any combination fits in an int.
        /// </summary>
        ReportFile = 1 << 0,
        TemplateFile = 1 << 1,
        ExcelOpenXml = 1 << 2,
        ExcelAll = 1 << 3,
        AllFiles = 1 << 4,
        Xml = 1 << 5,
        PdfFile = 1 << 6,
        WordFile = 1 << 7,
        HtmlFile = 1 << 8,
        OldReportFile = 1 << 9,
        OldTemplateFile = 1 << 10,
        TaxonomyPackage = 1 << 11
    }


    public interface IPathSelectionService
    {
        /// <summary>
        /// defaultPath defaults to an empty string, whereas initialFolder in TryGetOpenPath
        /// defaults to null.
        /// </summary>
        bool TrySelectFolder(out string path, string defaultPath = "");

        string TryGetSavePath(string fileName);

        string TryGetSavePath(string fileName, PathFilter filter);

        string TryGetSavePath(string fileName, string filter);

        string TryGetSavePath(string fileName, string initialFolder, PathFilter filter);

        string TryGetSavePath(string fileName, string initialFolder, PathFilter topFilter, PathFilter allFilters);

        string TryGetSavePath(string fileName, string initialFolder, string filter);


        string TryGetOpenPath(string initialFolder = null);

        string TryGetOpenPath(PathFilter filter);

        string TryGetOpenPath(string initialFolder, PathFilter filter);

        string TryGetOpenPath(string initialFolder, string filter);
    }
}
