/*
 * Writes the workbook's cover sheet, a short summary of an export. FillCoverPageSheet is the only
 * entry point. It selects and renames the sheet, sizes two columns, writes a merged title, then
 * fills one header/value pair per fixed row from the selected table's taxonomy, the current time,
 * the table count, the application's currency and the export options. Every pair goes through
 * FillRow, so all rows share the same look: a right-aligned header in one column and a grey,
 * left-aligned value beside it.
 */
using Data;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Common.Helpers;
using GalveRia.DpmServices.Models;
using Services.Contracts.Taxonomy;
using System;

namespace GalveRia.DpmServices
{
    public sealed class ExcelImportTemplateCoverPageGenerator
    {
        /// <summary>
        /// Fixed layout: rows 2 to 11 with headers in column 2 and values in column 3, which are
        /// columns B and C since FlexCel indexes from 1. Row 3 is left empty between the title and
        /// the data.
        /// </summary>
        private const int TitleRow = 2;
        private const int TaxonomyRow = 4;
        private const int EntryPointRow = 5;
        private const int DateGeneratedRow = 6;
        private const int TimeGeneratedRow = 7;
        private const int NumberOfTablesRow = 8;
        private const int MonetaryUnitRow = 9;
        private const int DocumentTypeRow = 10;
        private const int ProtectionRow = 11;
        private const int HeaderColumn = 2;
        private const int ValueColumn = 3;
        /// <summary>
        /// Supplies the currency shown in the monetary unit row.
        /// </summary>
        private readonly ApplicationMenuViewModel _avm;
        /// <summary>
        /// Supplies the selected table, whose taxonomy is the one described on the page.
        /// </summary>
        private readonly TablesDocumentEditorViewModel _tdevm;
        private readonly ITaxonomyService _taxonomyService;

        public ExcelImportTemplateCoverPageGenerator(ApplicationMenuViewModel avm, TablesDocumentEditorViewModel tdevm, ITaxonomyService taxonomyService)
        {
            _avm = avm;
            _tdevm = tdevm;
            _taxonomyService = taxonomyService;
        }

        /// <summary>
        /// The sheet is picked by name first, with the index as the fallback. Renaming it
        /// afterwards makes the sheet end up named "Cover Page" either way. All later writes go to
        /// whatever sheet is active, so the selection has to stay first.
        /// </summary>
        public void FillCoverPageSheet(XlsFile file, int numberOfTables, DpmTablesToExcelExportOptions options)
        {
            file.SelectSheetByNameOrIndex("Cover Page", ExcelImportTemplateSheets.CoverPageIndex);
            file.SheetName = "Cover Page";

            SetColumnSizes(file);
            FillTitle(file);

            // The taxonomy is looked up once and shared by the taxonomy and entry point rows.
            var taxonomy = GetTaxonomy();
            FillTaxonomyName(file, taxonomy);
            FillEntryPoint(file, taxonomy);
            FillDateGenerated(file);
            FillTimeGenerated(file);
            FillNumberOfTables(file, numberOfTables);
            FillMonetaryUnit(file);
            FillDocumentType(file, options);
            FillProtection(file, options);
        }

        private static void SetColumnSizes(XlsFile file)
        {
            file.SetColWidth(HeaderColumn, 7000);
            file.SetColWidth(ValueColumn, 11000);
        }

        private static void FillTitle(XlsFile file)
        {
            // The title spans both columns, so it sits above the header and value pairs as one
            // merged cell.
            file.SetCellFromHtml(TitleRow, HeaderColumn, "<font Size='4'>GalveRia Excel Export</font>");
            file.MergeCells(TitleRow, HeaderColumn, TitleRow, ValueColumn);
        }

        private static void FillTaxonomyName(XlsFile file, ApplicationTaxonomy taxonomy) =>
            FillRow(file, TaxonomyRow, "Taxonomy:", taxonomy.TaxonomyGroupName);

        private static void FillEntryPoint(XlsFile file, ApplicationTaxonomy taxonomy) =>
            FillRow(file, EntryPointRow, "Entry point:", taxonomy.Label);

        /// <summary>
        /// ToOADate turns the moment into Excel's numeric date serial. The format passed here
        /// decides that the cell shows only the date part.
        /// </summary>
        private static void FillDateGenerated(XlsFile file) =>
            FillRow(file, DateGeneratedRow, "Date generated:", DateTime.Now.ToOADate(), "dd/MM/yyyy");

        /// <summary>
        /// DateTime.Now is read again here rather than reused from the date row. The value is the
        /// same kind of serial, but its format shows only the time of day.
        /// </summary>
        private static void FillTimeGenerated(XlsFile file) =>
            FillRow(file, TimeGeneratedRow, "Time generated:", DateTime.Now.ToOADate(), "hh:mm:ss");

        private static void FillNumberOfTables(XlsFile file, int numberOfTables) =>
            FillRow(file, NumberOfTablesRow, "Number of tables:", numberOfTables);

        private void FillMonetaryUnit(XlsFile file) =>
            FillRow(file, MonetaryUnitRow, "Monetary Unit:", _avm.CurrentCurrency.Numerator.Value);

        private static void FillDocumentType(XlsFile file, DpmTablesToExcelExportOptions options) =>
            FillRow(file, DocumentTypeRow, "Type:", options.IsReport ? "Report" : "Import Template");

        /// <summary>
        /// Shows "Protected" only for a report that is also marked protected. An import template
        /// always shows "Unprotected", whatever IsProtected holds.
        /// </summary>
        private static void FillProtection(XlsFile file, DpmTablesToExcelExportOptions options) =>
            FillRow(file, ProtectionRow, "Protection:", options.IsReport && options.IsProtected ? "Protected" : "Unprotected");
        
        /// <summary>
        /// Uses the editor's currently selected table, so a selected table with a reference must
        /// exist before the cover page is filled.
        /// </summary>
        private ApplicationTaxonomy GetTaxonomy()
        {
            var taxonomyId = _tdevm.SelectedTable.Reference.TaxonomyId;
            return _taxonomyService.GetTaxonomy(taxonomyId);
        }

        /// <summary>
        /// A null format leaves the value cell's existing number format as it is. Only the date and
        /// time rows pass one.
        /// </summary>
        private static void FillRow(XlsFile file, int row, string header, object value, string format = null)
        {
            FillHeader(file, row, header);
            FillValue(file, row, value, format);
        }

        private static void FillHeader(XlsFile file, int row, string header)
        {
            // Starts from the cell's current visible format, so fonts or borders already on the
            // sheet are kept. Only the alignment changes. AddFormat registers the changed copy and
            // returns the index that SetCellFormat applies.
            var headerFormat = file.GetCellVisibleFormatDef(row, HeaderColumn);
            headerFormat.HAlignment = THFlxAlignment.right;
            file.SetCellFormat(row, HeaderColumn, file.AddFormat(headerFormat));
            file.SetCellValue(row, HeaderColumn, header);
        }

        private static void FillValue(XlsFile file, int row, object value, string format)
        {
            // Applies the same copy-then-register pattern as the header. The number format is
            // replaced only when one is given, and the font is always set to a mid grey of 128,
            // 128, 128.
            var valueFormat = file.GetCellVisibleFormatDef(row, ValueColumn);
            if (format != null)
            {
                valueFormat.Format = format;
            }
            valueFormat.HAlignment = THFlxAlignment.left;
            valueFormat.Font.Color = TExcelColor.FromArgb(128, 128, 128);
            file.SetCellFormat(row, ValueColumn, file.AddFormat(valueFormat));
            // The value is set after its format, so a numeric serial from the date and time rows
            // appears in the chosen date or time format.
            file.SetCellValue(row, ValueColumn, value);
        }
    }
}
