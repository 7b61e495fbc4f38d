/*
 * Reads the table of contents sheet of an exported workbook into an ExcelTemplateTableOfContents,
 * and can rebuild one in the workbook's current sheet order. Parse temporarily switches the active
 * sheet to "TOC" and restores the previous one afterwards. Reorder looks each workbook sheet name
 * up in an existing table of contents and keeps the matches.
 */
using System.Collections.Generic;
using System.Linq;
using FlexCel.XlsAdapter;
using GalveRia.DpmServices.Models;
using GalveRia.Extensions;

namespace GalveRia.DpmServices
{
    public sealed class ExcelTemplateTableOfContentsService
    {
        private const int TocStartRowIndex = 4;
        private const int TocSheetNameColumnIndex = 2;
        private const int TocTableNameColumnIndex = 3;

        public ExcelTemplateTableOfContents Parse(XlsFile file)
        {
            // The active sheet is saved and restored, so callers keep the sheet they were on.
            var previouslyActiveSheetIndex = file.ActiveSheet;

            file.ActiveSheetByName = "TOC";
            // The entry query is deferred. Its rows are read when it is enumerated, from whichever
            // sheet is active at that moment.
            var originalToc = new ExcelTemplateTableOfContents(ParseEntries(file));

            file.ActiveSheet = previouslyActiveSheetIndex;

            return originalToc;
        }

        public ExcelTemplateTableOfContents Reorder(ExcelTemplateTableOfContents toc, XlsFile file)
        {
            // The result follows the workbook's sheet order. Sheets for which TryFindEntry returns
            // null are left out.
            return new ExcelTemplateTableOfContents(GetEntriesForSheets(toc, file.GetSheetNames()));
        }

        private static IEnumerable<ExcelTemplateTableOfContentsEntry> ParseEntries(XlsFile file)
        {
            // Entries start at row 4. Without this guard, a sheet with fewer rows would produce a
            // negative count for Enumerable.Range.
            if (file.RowCount < TocStartRowIndex) return Enumerable.Empty<ExcelTemplateTableOfContentsEntry>();
            // The count covers rows 4 through RowCount inclusive. For example, a RowCount of 10
            // gives 10 - 4 + 1 = 7 rows, 4 to 10. Rows with a blank sheet name or blank table code
            // are skipped.
            return
                Enumerable.Range(TocStartRowIndex, file.RowCount - TocStartRowIndex + 1)
                .Select(EntryFromRow)
                .Where(x => !string.IsNullOrWhiteSpace(x.sheetName) && !string.IsNullOrWhiteSpace(x.tableCode))
                .Select(x => new ExcelTemplateTableOfContentsEntry(x.sheetName, x.tableCode));

            (string sheetName, string tableCode) EntryFromRow(int rowIndex) => (file.GetCellValue(rowIndex, TocSheetNameColumnIndex)?.ToString(), file.GetCellValue(rowIndex, TocTableNameColumnIndex)?.ToString());
        }

        private static IEnumerable<ExcelTemplateTableOfContentsEntry> GetEntriesForSheets(ExcelTemplateTableOfContents toc, IEnumerable<string> sheetNames)
        {
            return sheetNames.Select(toc.TryFindEntry).Where(te => te != null);
        }
    }
}
