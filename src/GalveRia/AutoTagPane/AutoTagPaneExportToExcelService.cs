/*
 * Writes the auto-tag rows to an Excel workbook the user chooses, with one worksheet per section
 * code and a leading contents sheet whose cells link to those worksheets. The public Export asks
 * for a save path. The private overload then opens or creates the workbook, fills the section
 * sheets before the contents sheet, and saves. Every fill method writes through the workbook's
 * active sheet, so each one works on whichever sheet CreateSheets has just activated. Row, column
 * and sheet positions are 1-based, as the FlexCel API uses them.
 */
namespace GalveRia.AutoTagPane
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using FlexCel.Core;
    using FlexCel.XlsAdapter;
    using Services.Application.Contracts;
    using Services.Contracts;
    using Services.Contracts.CurrentDocument;
    using Tagging.Contracts;
    using Tagging.Contracts.TaxonomyExtension;
    using TaxonomyData;
    using Common.Extensions;
    using Resources = Properties.Resources;

    internal sealed class AutoTagPaneExportToExcelService : IAutoTagPaneExportToExcelService
    {
        /// <summary>
        /// Contents sheet layout: the section code goes in column A and the section description in
        /// column B.
        /// </summary>
        private const int ContentsSheetCodeColIndex = 1;

        private const int ContentsSheetDescriptionColIndex = 2;

        /// <summary>
        /// Section sheet layout: report label, tag id, standard label and reverse-sign flag go in
        /// columns A to D, in the same order as the headers in FillHeaderRow.
        /// </summary>
        private const int ReportLabelColIndex = 1;

        private const int TagIdColIndex = 2;

        private const int StandardLabelColIndex = 3;

        private const int ShouldReverseSignColIndex = 4;

        /// <summary>
        /// Row 1 holds the headers, so data starts on row 2; the first item in a list goes to row 2
        /// and the fifth to row 6.
        /// </summary>
        private const int DataFirstRowIndex = 2;

        private readonly IPathSelectionService _pathSelectionService;

        private readonly ICurrentDocumentService _currentDocumentService;

        private readonly IReportingSettingsService _reportingSettingsService;

        private readonly ICurrentlyTaggingStateService _currentlyTaggingStateService;

        public AutoTagPaneExportToExcelService(
            IPathSelectionService pathSelectionService,
            ICurrentDocumentService currentDocumentService,
            IReportingSettingsService reportingSettingsService,
            ICurrentlyTaggingStateService currentlyTaggingStateService)
        {
            _pathSelectionService = pathSelectionService;
            _currentDocumentService = currentDocumentService;
            _reportingSettingsService = reportingSettingsService;
            _currentlyTaggingStateService = currentlyTaggingStateService;
        }

        public void Export(IDictionary<string, ObservableCollection<AutoTagRowViewModel>> rowsBySectionCode)
        {
            // A blank or whitespace path is treated as the user cancelling the dialog, and nothing
            // is written.
            var saveFileName = GetSaveFileName();
            if (string.IsNullOrWhiteSpace(saveFileName))
            {
                return;
            }

            Export(rowsBySectionCode, saveFileName);
        }

        private string GetSaveFileName()
        {
            return _pathSelectionService.TryGetSavePath(GetExportToExcelFileName(), PathFilter.ExcelAll);
        }

        private string GetExportToExcelFileName()
        {
            // The suggested name joins the current entity name with the year of the period closing
            // start date, giving "<entity> - <year> - AutoTag Tables.xlsx".
            return
                $"{_reportingSettingsService.CurrentEntity.Name} - " +
                $"{GetCurrentPeriodClosingDate()} - " +
                "AutoTag Tables.xlsx";
        }

        private string GetCurrentPeriodClosingDate()
        {
            // Only the four-digit year is kept, because the format string drops the month and day.
            return _currentDocumentService.CurrentDocument.GetCurrentPeriodClosingStartDate().ToString("yyyy");
        }

        private void Export(
            IDictionary<string, ObservableCollection<AutoTagRowViewModel>> rowsBySectionCode,
            string fileName)
        {
            // The sheets are built in memory and nothing is written to disk until the final Save.
            var workbook = CreateExcelFile(fileName);
            CreateSheets(workbook, rowsBySectionCode);
            workbook.Save(fileName);
        }

        private static XlsFile CreateExcelFile(string fileToSave)
        {
            // An existing target is opened with overwriting allowed so the final Save can replace
            // it; a file that does not yet exist needs no such flag.
            return File.Exists(fileToSave) ? new XlsFile(fileToSave, true) : new XlsFile();
        }

        private void CreateSheets(
            ExcelFile workbook,
            IDictionary<string, ObservableCollection<AutoTagRowViewModel>> rowsBySectionCode)
        {
            // One sheet for each section code and sheet list which needs contents sheet to help navigation
            var sheetCount = rowsBySectionCode.Count + 1;
            // NewFile replaces whatever the workbook held with sheetCount blank sheets, so content
            // loaded from an existing file is not kept; three section codes give four sheets.
            workbook.NewFile(sheetCount);

            // Section sheets start at index 2 because index 1 is reserved for the contents sheet,
            // and they follow the dictionary's enumeration order.
            const int firstSheetIndex = 2;
            var sheetIndex = firstSheetIndex;
            foreach (var (sectionCode, rows) in rowsBySectionCode)
            {
                // ActiveSheet must be set before FillSheet, since every write in FillSheet goes to
                // the active sheet.
                workbook.ActiveSheet = sheetIndex;
                FillSheet(workbook, sectionCode, rows);
                sheetIndex++;
            }

            const int contentsSheetIndex = 1;
            // The contents sheet is filled last, from Keys in the same order as the loop above, so
            // row 2 describes the sheet at index 2, row 3 the sheet at index 3, and so on.
            workbook.ActiveSheet = contentsSheetIndex;
            FillContentsSheet(workbook, rowsBySectionCode.Keys.ToList());
        }

        private static void FillSheet(
            ExcelFile workbook,
            string sectionCode,
            IList<AutoTagRowViewModel> rows)
        {
            // The section code becomes the sheet name, which is also the target of the contents
            // sheet hyperlinks.
            workbook.SheetName = sectionCode;

            FillHeaderRow(workbook);

            var rowCount = rows.Count;
            for (var index = 0; index < rowCount; index++)
            {
                // Rows are written in list order; an empty list leaves a sheet that has only the
                // header row.
                FillDataRow(workbook, rows[index], DataFirstRowIndex + index);
            }
        }

        private static void FillHeaderRow(ExcelFile workbook)
        {
            FillHeaderCell(workbook, ReportLabelColIndex, Resources.AutoTagPaneViewGridViewReportLabelColumnHeader);
            FillHeaderCell(workbook, TagIdColIndex, Resources.AutoTagPaneViewGridViewTagIdColumnHeader);
            FillHeaderCell(workbook, StandardLabelColIndex, Resources.AutoTagPaneViewGridViewStandardLabelColumnHeader);
            FillHeaderCell(workbook, ShouldReverseSignColIndex, Resources.AutoTagPaneViewGridViewReverseSignageHeaderText);
        }

        private static void FillHeaderCell(ExcelFile workbook, int colIndex, object value)
        {
            // Headers always sit on row 1.
            SetHeaderCellFormat(workbook, 1, colIndex);
            workbook.SetCellValue(1, colIndex, value);
        }

        private static void SetHeaderCellFormat(ExcelFile workbook, int rowIndex, int colIndex)
        {
            // Starts from the cell's current visible format and replaces its whole font with one
            // that sets only the bold style. AddFormat then registers the result and returns the
            // format index the cell needs.
            var format = workbook.GetCellVisibleFormatDef(rowIndex, colIndex);

            format.Font = new TFlxFont { Style = TFlxFontStyles.Bold };
            workbook.SetCellFormat(rowIndex, colIndex, workbook.AddFormat(format));
        }

        private static void FillDataRow(ExcelFile workbook, AutoTagRowViewModel row, int rowIndex)
        {
            workbook.SetCellValue(rowIndex, ReportLabelColIndex, row.ReportLabel);
            workbook.SetCellValue(rowIndex, TagIdColIndex, row.TaxonomyNodeName);
            workbook.SetCellValue(rowIndex, StandardLabelColIndex, row.StandardLabel);
            workbook.SetCellValue(rowIndex, ShouldReverseSignColIndex, row.ShouldReverseSign);
        }

        private void FillContentsSheet(ExcelFile workbook, IList<string> sectionCodes)
        {
            workbook.SheetName = Resources.AutoTagPaneExportToExcelContentsSheetName;
            FillHeaderCell(
                workbook,
                ContentsSheetCodeColIndex,
                Resources.AutoTagPaneExportToExcelContentsSheetCodeColumnName);
            FillHeaderCell(
                workbook,
                ContentsSheetDescriptionColIndex,
                Resources.AutoTagPaneExportToExcelContentsSheetDescriptionColumnName);

            var sectionCount = sectionCodes.Count;
            for (var index = 0; index < sectionCount; index++)
            {
                const int contentsSheetDataFirstRowIndex = 2;
                var sectionCode = sectionCodes[index];
                var rowIndex = index + contentsSheetDataFirstRowIndex;
                // First throws InvalidOperationException when no extension section in the current
                // tagging state has this code, which stops the export before Save.
                var sectionDescription =
                    _currentlyTaggingStateService.ExtensionSections.First(s => s.GetSectionCode() == sectionCode)
                        .DisplayLabel;

                // The code cell becomes a link to its own sheet, while the description is plain
                // text.
                FillCellWithSheetHyperlink(workbook, sectionCode, rowIndex, ContentsSheetCodeColIndex);
                workbook.SetCellValue(rowIndex, ContentsSheetDescriptionColIndex, sectionDescription);
            }
        }

        private static void FillCellWithSheetHyperlink(ExcelFile workbook, string sheetName, int rowInd, int colInd)
        {
            var hyperlink = new THyperLink
            {
                LinkType = THyperLinkType.CurrentWorkbook,
                Hint = $"Go to {sheetName} sheet",
                TextMark = $"{sheetName}!A1"
            };
            var range = new TXlsCellRange(rowInd, colInd, rowInd, colInd);
            // The workbook's built-in Hyperlink style gives the link cell the usual Excel link
            // look, and AddFormat turns that style into a format index for SetCellFormat.
            var hyperlinkFormat = workbook.GetStyle(workbook.GetBuiltInStyleName(TBuiltInStyle.Hyperlink, 0), true);

            workbook.AddHyperLink(range, hyperlink);
            workbook.SetCellValue(rowInd, colInd, sheetName);
            workbook.SetCellFormat(rowInd, colInd, workbook.AddFormat(hyperlinkFormat));
        }
    }
}
