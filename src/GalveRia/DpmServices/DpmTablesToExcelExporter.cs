/*
 * Writes selected DPM tables into a FlexCel workbook, either as an editable import template or as
 * a report, alongside a cover page, a table of contents and a fact list. A caller opens or creates
 * the workbook, sizes it with CreateExcelSheets, fills the fixed sheets and calls
 * ExportTablesAsync, which gives each table its own sheet after the fixed ones. Each table sheet
 * is built in three ordered passes: column headers, row headers, then content cells, with sheet
 * protection applied last. While content cells are written, every fact is also recorded in a list
 * held on the instance, and CreateFactListSheet later reads that list. The fact list sheet is only
 * complete when it is created after ExportTablesAsync on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common;
using Common.Constants;
using Common.Extensions;
using Common.Helpers;
using Common.Properties;
using Data;
using Data.Enums;
using Data.Extensions;
using Data.Interfaces;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using log4net;
using GalveRia.DpmServices.Models;
using GalveRia.TaggingInfrastructure;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using SuccincT.Options;
using Resources = GalveRia.Properties.Resources;

namespace GalveRia.DpmServices
{
    /// <summary>
    /// Holds one piece of mutable state, the collected fact list rows, so an export run and the
    /// fact list sheet built from it must share one instance, and two exports must not interleave
    /// on it.
    /// </summary>
    public sealed class DpmTablesToExcelExporter
    {
        /// <summary>
        /// Width given to every content column, every blocked column and every column of the hidden
        /// typed header row; each column is set at most once per content pass.
        /// </summary>
        private const int ContentCellsColumnWidth = 4400;

        /// <summary>
        /// Lower bound for a row header column width, also used for every header that spans more
        /// than one column.
        /// </summary>
        private const int MinRowHeadersColumnWidth = 1100;

        /// <summary>
        /// Upper bound for a row header column width; it is also the step used to add extra lines
        /// of row height when a label is wider than this.
        /// </summary>
        private const int MaxRowHeadersColumnWidth = 12831;

        /// <summary>
        /// Width for the row header column just left of the content area, applied only when some
        /// row header carries more than one label.
        /// </summary>
        private const int RcCodeColumnWidth = 1466;

        private static readonly ILog Log = LogManager.GetLogger(typeof(DpmTablesToExcelExporter));

        /// <summary>
        /// Source of the table editors; GetTableToExport looks tables up here by reference id.
        /// </summary>
        private readonly TablesDocumentEditorViewModel _tdevm;

        /// <summary>
        /// Receives the progress message shown while tables are exported.
        /// </summary>
        private readonly ApplicationMenuViewModel _avm;

        private readonly IValidationService _validationService;

        private readonly ITaxonomyService _taxonomyService;

        private readonly ICurrentDocumentService _currentDocumentService;

        private readonly ITypedDomainItemFactory _typedDomainItemFactory;

        private readonly ExcelImportTemplateCoverPageGenerator _excelImportTemplateCoverPageGenerator;

        /// <summary>
        /// Filled by GenerateContentCells with one row per written content cell, cleared at the
        /// start of ExportTablesAsync and read, sorted, by CreateFactListSheet.
        /// </summary>
        private readonly ICollection<ExcelFactListRow> _excelFactListRows = new List<ExcelFactListRow>();

        /// <summary>
        /// Only stores the dependencies; no work happens until the export methods are called.
        /// </summary>
        public DpmTablesToExcelExporter(ApplicationMenuViewModel avm, TablesDocumentEditorViewModel tdevm, IValidationService validationService, ITaxonomyService taxonomyService, ICurrentDocumentService currentDocumentService, ITypedDomainItemFactory typedDomainItemFactory, ExcelImportTemplateCoverPageGenerator excelImportTemplateCoverPageGenerator)
        {
            _avm = avm;
            _tdevm = tdevm;
            _validationService = validationService;
            _taxonomyService = taxonomyService;
            _currentDocumentService = currentDocumentService;
            _typedDomainItemFactory = typedDomainItemFactory;
            _excelImportTemplateCoverPageGenerator = excelImportTemplateCoverPageGenerator;
        }

        public XlsFile CreateExcelFile(string fileToSave)
        {
            // An existing file is opened so its sheets can be reused; otherwise an empty workbook
            // is created.
            if (!File.Exists(fileToSave))
            {
                return new XlsFile();
            }

            // The second argument lets the workbook later be saved over the same path it was
            // opened from.
            return new XlsFile(fileToSave, true);
        }

        /// <summary>
        /// The return value is passed on as extraSheetCount, so the first table lands on sheet 4
        /// because FlexCel sheet indexes are 1-based. With 5 tables the workbook gets 8 sheets, and
        /// the tables use sheets 4 to 8.
        /// </summary>
        public int CreateExcelSheets(ExcelFile file, IReadOnlyCollection<string> tablesToExportIds)
        {
            // One sheet for each table exported, one sheet for the Cover Page, one sheet for the Table list and one for the Fact List
            file.NewFile(tablesToExportIds.Count + 3);
            // Callers rely on this value matching the three fixed sheets created above.
            return 3;
        }

        /// <summary>
        /// Cover page content comes entirely from the generator; this method only passes the
        /// workbook, the table count and the options through.
        /// </summary>
        public void CreateCoverPageSheet(XlsFile file, int totalNumberOfTables, DpmTablesToExcelExportOptions options)
        {
            _excelImportTemplateCoverPageGenerator.FillCoverPageSheet(file, totalNumberOfTables, options);
        }

        /// <summary>
        /// Writes a title in row 1, column headings in row 3 and one entry per table from row 4 on,
        /// with a running number, a linked sheet name and the table name.
        /// </summary>
        public void CreateTableOfContentsSheet(ExcelFile file, ExcelTemplateTableOfContents toc)
        {
            // The sheet is selected by name if present, otherwise by position 2.
            FlexCelHelper.SelectSheetByNameOrIndex(file, "TOC", ExcelImportTemplateSheets.TocIndex);
            file.SheetName = "TOC";
            file.SetCellFromHtml(1, 3, "<b><font Size='3'>Table of Contents</b></font>");
            // Column 3 holds the long table names, so it gets the widest column, and the sheet
            // name column gets a narrower fixed width.
            file.SetColWidth(3, 50000);
            file.SetCellFromHtml(3, 1, "<b><font Size='2'>S.No.</b></font>");
            file.SetCellFromHtml(3, 2, "<b><font Size='2'>Sheet Name</b></font>");
            file.SetColWidth(2, 10000);
            file.SetCellFromHtml(3, 3, "<b><font Size='2'>Table Name</b></font>");
            var rowIndex = 4;
            int counter = 1;

            foreach (var entry in toc.Entries)
            {
                file.SetCellValue(rowIndex, 1, counter);
                var htmlFormattedSheetName = "<font color='blue'><u>" + entry.SheetName + "</u></font>";
                file.SetCellFromHtml(rowIndex, 2, htmlFormattedSheetName);
                // The link jumps to cell C2 of the target sheet inside the same workbook. The
                // sheet name is quoted and its quotes are doubled, so a sheet named A'B gives the
                // mark 'A''B'!C2.
                var hyperLink = new THyperLink
                {
                    LinkType = THyperLinkType.CurrentWorkbook,
                    Description = entry.SheetName,
                    Hint = "Click here to navigate to this table.",
                    TextMark = "'" + ProcessSheetName(entry.SheetName) + "'!C2",
                };
                file.AddHyperLink(new TXlsCellRange(rowIndex, 2, rowIndex, 2), hyperLink);
                file.SetCellValue(rowIndex, 3, entry.TableName);

                counter++;
                rowIndex++;
            }
        }

        /// <summary>
        /// Row 1 holds five fixed column titles: Table, Sheet, Row, Column and Value. Facts follow
        /// from row 2, one per row.
        /// </summary>
        public void CreateFactListSheet(ExcelFile file)
        {
            FlexCelHelper.SelectSheetByNameOrIndex(file, "Fact List", ExcelImportTemplateSheets.FactListIndex);
            file.SheetName = "Fact List";
            file.SetCellValue(1, 1, "Table");
            file.SetCellValue(1, 2, "Sheet");
            file.SetCellValue(1, 3, "Row");
            file.SetCellValue(1, 4, "Column");
            file.SetCellValue(1, 5, "Value");

            var currentRow = 2;
            // Sorting makes the fact list order independent of the order in which tables and cells
            // were exported.
            IOrderedEnumerable<ExcelFactListRow> orderedFactListRows = _excelFactListRows.OrderBy(r => r.Table).ThenBy(r => r.Sheet).ThenBy(r => r.Row).ThenBy(r => r.Column);
            foreach (var excelFactListRow in orderedFactListRows)
            {
                file.SetCellValue(currentRow, 1, excelFactListRow.Table);
                file.SetCellValue(currentRow, 2, excelFactListRow.Sheet);
                file.SetCellValue(currentRow, 3, excelFactListRow.Row);
                file.SetCellValue(currentRow, 4, excelFactListRow.Column);
                // The number format is set on the value column before the value is written, and
                // then only for rows that carry a format.
                ApplyCellFormatIfNotNull(excelFactListRow, file, currentRow);
                file.SetCellValue(currentRow, 5, excelFactListRow.Value);
                currentRow++;
            }
        }

        /// <summary>
        /// Tables are written in the order of the dictionary built from their sheet names, and one
        /// context per table is returned in that same order. Each table after the first goes on the
        /// next sheet index.
        /// </summary>
        public async Task<IReadOnlyCollection<ExcelTableContext>> ExportTablesAsync(XlsFile file, int extraSheetCount, IReadOnlyCollection<string> tablesToExportIds, DpmTablesToExcelExportOptions options)
        {
            var contexts = new List<ExcelTableContext>();
            // Rows collect across all tables of one export, so they are cleared here to avoid
            // carrying facts over from an earlier run on the same instance.
            _excelFactListRows.Clear();
            // Skips the fixed sheets. With extraSheetCount 3, the first table is written to sheet
            // 4.
            var activeSheetCounter = extraSheetCount + 1;

            // Table editors are resolved from the ids here, so the keys are editors, not ids, and
            // each editor is paired with its final sheet name.
            var tableNamesBySheetMap = GetUniqueSheetNamesByTable(tablesToExportIds);

            // Only the first taxonomy reference of the document is used for type lookups on every
            // table.
            var taxonomy = _taxonomyService.GetTaxonomy(_currentDocumentService.CurrentDocument.TaxonomyReferences.GetAllTaxonomies().First().UniqueId);

            var tableBeingProcessed = 0;
            foreach (var (tableEditor, sheetName) in tableNamesBySheetMap)
            {
                tableBeingProcessed++;
                // The counter starts at 1, so the message shows the table being worked on out of
                // the requested id count.
                UpdateBusyIndicator(tableBeingProcessed, tablesToExportIds.Count);
                var tableContext = await ExportTableAsync(file, tableEditor, sheetName, activeSheetCounter, options, taxonomy);
                contexts.Add(tableContext);
                activeSheetCounter++;
            }

            return contexts;
        }

        /// <summary>
        /// Activates and names the sheet, hides gridlines, narrows column 1 as a margin, and writes
        /// the title in B2 and, for multi-dimensional tables, the short name in B3. It then fills
        /// headers and content and protects the sheet according to the options.
        /// </summary>
        public async Task<ExcelTableContext> ExportTableAsync(XlsFile file, ITableEditor table, string sheetName, int activeSheetIndex, DpmTablesToExcelExportOptions options, ApplicationTaxonomy taxonomy)
        {
            Log.InfoFormat("Table Export {0}...", table.Reference.Name);
            if (table.Reference.IsMultiDimensional && !table.Reference.CellCodes.Any())
            {
                Log.InfoFormat("[ZDimensionWithoutCode] in {0}", table.Reference.Name);
            }

            // Is 0 for tables without typed rows, so their content starts right after the margin
            // column.
            var extraColumnsForVariableRowTable = GetExtraColumnsCount(table, Settings.Default.ExcelShouldUseDimensionNames);
            var tableContext = SetSheetName(file, table, sheetName, activeSheetIndex, options.IsReport);

            file.ShowGridLines = false;

            // Convert.ToInt32 rounds 467.415 to 467, the margin width of column 1.
            file.SetColWidth(1, Convert.ToInt32(467.415));
            AddTitle(file, table.Definition.TableName);
            AddSheetName(file, table, 3, 2);

            // CellData entries with Y below RowOffset are column headers, and those with X below
            // ColumnOffset are row headers. The three passes below split the definition on these
            // two offsets.
            var rowOffset = table.Definition.RowOffset;
            var columnOffset = table.Definition.ColumnOffset;
            // Column 1 is a margin; table content starts in column 2, shifted right by the extra
            // typed-row columns.
            var whereToStartInsertingTableColumnIndex = 2 + extraColumnsForVariableRowTable;

            List<ITableCellData> colHeaderCells = new List<ITableCellData>();
            int qNameIndex = 0;
            Dictionary<string, string> qNameNamedRangeNamesByElementName = new Dictionary<string, string>();
            int lastColumnHeaderRowIndex = 0;

            // Copied to a local so the lambdas below capture a fixed value.
            int counter = activeSheetIndex;
            // The three steps run in order and must not overlap: row headers need the last column
            // header row, and content cells need the header cells and qName column index produced
            // here.
            await Task.Run(() =>
            {
                // The literal 5 is the first sheet row for column headers, so a header with Y 0 is
                // written to row 5, below the title and the short name.
                GenerateColumnHeaders(file, counter, table, extraColumnsForVariableRowTable, rowOffset, columnOffset, 5, whereToStartInsertingTableColumnIndex, out colHeaderCells, out qNameIndex, out lastColumnHeaderRowIndex, taxonomy, options);
                    });

            await Task.Run(() =>
            {
                GenerateRowHeaders(file, table, rowOffset, columnOffset, whereToStartInsertingTableColumnIndex, lastColumnHeaderRowIndex, options);

            });

            await Task.Run(() =>
            {
                // lastColumnHeaderRowIndex goes in by ref because GenerateContentCells may shift
                // it up one row for typed-row reports.
                GenerateContentCells(file, counter, table, whereToStartInsertingTableColumnIndex, colHeaderCells, qNameIndex, qNameNamedRangeNamesByElementName, ref lastColumnHeaderRowIndex, taxonomy, options, Settings.Default.ExcelShouldUseDimensionNames);

            });

            // Import templates are always protected without a password; reports are protected only
            // when asked, with the password if one is given.
            if (!options.IsReport)
            {
                ProtectSheet(file, file.SheetName, false, false, options.Password);
            }

            if (options.IsReport && options.IsProtected)
            {
                ProtectSheet(file, file.SheetName, true, true, options.Password);
            }
            
            return tableContext;
        }

        /// <summary>
        /// Only fact rows that carry a number format get one. Rows for choice and metric cells have
        /// none, so their value cell keeps the sheet default.
        /// </summary>
        private void ApplyCellFormatIfNotNull(ExcelFactListRow excelFactListRow, ExcelFile file, int currentRow)
        {
            if (string.IsNullOrWhiteSpace(excelFactListRow.Format))
            {
                return;
            }

            // Starts from the cell's current visible format so only the number format changes.
            TFlxFormat format = file.GetCellVisibleFormatDef(currentRow, 5);
            format.Format = excelFactListRow.Format;
            file.SetCellFormat(currentRow, 5, file.AddFormat(format));
        }

        /// <summary>
        /// Only multi-dimensional tables get their short name under the title. Other tables leave
        /// that cell empty.
        /// </summary>
        private void AddSheetName(ExcelFile file, ITableEditor table, int rowIndex, int columnIndex)
        {
            if (!table.Reference.IsMultiDimensional)
            {
                return;
            }

            var html = "<font size='3'>" + table.Reference.ShortName + "</font>";

            file.SetCellFromHtml(rowIndex, columnIndex, html);
        }

        /// <summary>
        /// Builds the sheet name for each table. A table that is not multi-dimensional is named by
        /// its table code; multi-dimensional tables with one code are named together by
        /// TaggingHelper.GetFinalSheetNames from their Z dimension order values.
        /// </summary>
        private IDictionary<ITableEditor, string> GetUniqueSheetNamesByTable(IEnumerable<string> tablesToExportIds)
        {
            var uniqueSheetNamesByTableEditor = new Dictionary<ITableEditor, string>();

            // Tables are grouped by table code so multi-dimensional tables sharing a code get
            // distinct sheet names derived from their Z dimension values.
            var tables = tablesToExportIds.Select(GetTableToExport).ToList().GroupBy(t => t.Reference.TableCode).ToList();
            foreach (var tablesWithTheSameDPMCode in tables)
            {
                var tablesWithZDimensionsByTableEditorInstance = new Dictionary<ITableEditor, DPMTableToExcelSheetInfo>();
                foreach (var table in tablesWithTheSameDPMCode)
                {
                    if (table.Reference.IsMultiDimensional)
                    {
                        // The order value gathered for each multi-dimensional table is what
                        // GetFinalSheetNames uses to tell tables with the same code apart.
                        var zDimensionsOrderValue = TaggingHelper.GetZDimensionsOrderValue(table.Reference, table.Definition);
                        tablesWithZDimensionsByTableEditorInstance.Add(table, zDimensionsOrderValue);
                    }
                    else
                    {
                        // A non multi-dimensional table uses its table code as the sheet name; a
                        // second table with the same code would make Add throw.
                        uniqueSheetNamesByTableEditor.Add(table, table.Reference.TableCode);
                    }
                }    

                // Only the multi-dimensional tables of the current code group are keys here, so
                // their names are added next to the names already set for the other tables.
                var finalNoSheetNameByTableEditor = TaggingHelper.GetFinalSheetNames(tablesWithZDimensionsByTableEditorInstance);
                foreach (var tableAndSheetName in finalNoSheetNameByTableEditor)
                {
                    uniqueSheetNamesByTableEditor.Add(tableAndSheetName.Key, tableAndSheetName.Value.SheetName);
                }
            }

            return uniqueSheetNamesByTableEditor;
        }

        /// <summary>
        /// A fact row holds the table code, the joined Z cell codes, the row and column code
        /// display strings of the cell, the written value and the optional number format.
        /// </summary>
        private ExcelFactListRow CreateExcelFactListRow(ITableEditor table, ITableDataCellItem cell, object value, string format = null)
        {
            return new ExcelFactListRow(table.Reference.TableCode, GetSheetValue(table), CellCodeStringHelper.GetRowCodeDisplayValue(cell.CellCodes), CellCodeStringHelper.GetColumnCodeDisplayValue(cell.CellCodes), value, format);
        }

        /// <summary>
        /// Joins the table's cell codes with a comma and a space, so codes c1 and c2 give "c1, c2".
        /// A table without cell codes gives an empty string.
        /// </summary>
        private string GetSheetValue(ITableEditor table)
        {
            return string.Join(", ", table.Reference.CellCodes.Select(c => c.Code));
        }

        /// <summary>
        /// For typed-row tables it first fills the leading columns of each existing row with typed
        /// member values and explicit dimension labels. Then it writes every cell value by data
        /// type, records a fact row, adds a named range where needed and sets column widths. Last,
        /// it paints the blocked cells grey.
        /// </summary>
        private void GenerateContentCells(XlsFile file, int activeSheetCounter, ITableEditor table, int whereToStartInsertingTableColumnIndex, List<ITableCellData> colHeaderCells, int qNameIndex, IDictionary<string, string> qNameNamedRangeNamesByElementName, ref int lastColumnHeaderRowIndex, ApplicationTaxonomy taxonomy, DpmTablesToExcelExportOptions options, bool shouldUseDimensionNames)
        {
            // For typed-row tables in report mode the content starts one row higher, because the
            // hidden import header row is not written in reports; the adjusted index is passed
            // back to the caller by ref.
            lastColumnHeaderRowIndex = table.Definition.IsTypedRows ? options.IsReport ? lastColumnHeaderRowIndex-1 : lastColumnHeaderRowIndex : lastColumnHeaderRowIndex;
            // Min throws if the table has no column header cells.
            var minX = colHeaderCells.Select(cell => cell.X).Min();
            // Takes the leftmost column header cells, one group per Y. The loop below adds the
            // RowSpan of the first cell of each group, so yMax is the height of the header block
            // in that column. Spans 1 and 2 give yMax 3.
            var rowIndicesColInfo = colHeaderCells.ToList().Where(cell => cell.X == minX).GroupBy(cell => cell.Y);

            var yMax = 0;
            foreach (var r in rowIndicesColInfo)
            {
                yMax = yMax + r.First().RowSpan;
            }

            // Keeps each column's width from being set twice, both here and in the blocked cell
            // pass.
            var columnIndexWidthProcessed = new List<int>();

            var tableCellItems = table.Cells;

            if (table.Definition.IsTypedRows)
            {
                // One entry per content row Y, keeping the Y constraints of the first cell in that
                // row.
                var headerIdsToConstraints = tableCellItems.GroupBy(cell => cell.CellData.Y).ToDictionary(gp => gp.First().CellData.Y, gp => gp.First().CellData.YConstraints);
                // The keys are the explicit dimension types on the Y axis. Only row constraints of
                // these types get a label column.
                var explicitDimensionsOnY = table.Definition.GetExplicitDimensionConstraintValuesByType(Axis.Y);
                IList<TableAxisConstraint> yTypedDimensionConstraints = new List<TableAxisConstraint>();
                // A table with no content cells has no rows to fill, so no typed constraints are
                // looked up.
                if (headerIdsToConstraints.Count > 0)
                {
                    var headerCells = new List<TableHeaderCellDefinition>();
                    table.Definition.YAxis.ToList().ForEach(hd => headerCells.AddRange(hd.HeaderCells));
                    foreach (var headerCell in headerCells)
                    {
                        // Only the first Y header cell carrying typed-dimension constraints is
                        // used; its constraints define the typed columns for every row.
                        var constraints = headerCell.Constraints.Where(cons => cons.Type == "typed-dimension").ToList();
                        if (constraints.Count > 0)
                        {
                            yTypedDimensionConstraints = constraints;
                            break;
                        }
                    }
                }

                var typedDomainItems = _currentDocumentService.CurrentDocument.TypedDomainMembers;
                // Holds the possible members of each explicit Y dimension, used to turn a
                // constraint value into its label.
                var explicitDimensionsInfo = TaggingHelper.GetExplicitElementsInfo(Axis.Y, taxonomy, table.Definition);

                foreach (var (row, yConstraints) in headerIdsToConstraints)
                {
                    // Rows are placed by distance from yMax, the summed row span of the leftmost
                    // column headers; a typed row with Y 7 and yMax 3 lands 4 rows below the
                    // header block plus the offset of 2.
                    var excelRowIndex = lastColumnHeaderRowIndex + 2 + Math.Abs(row - yMax);
                    // Typed values start at column 2, the same column where
                    // CreateAHiddenRowForVariableRowImportTemplates starts the hidden header
                    // names, so values line up under their headers.
                    var colIndex = 2;

                    // With dimension names on, each typed dimension fills two cells, its display
                    // name and then its element value; otherwise it fills one. This matches the
                    // column count from GetExtraColumnsCount.
                    foreach (var typedYconstraint in yTypedDimensionConstraints)
                    {
                        var dimensionName = typedYconstraint.Value;
                        var domainItemConstraint = yConstraints.FirstOrDefault(cons => cons.Type == dimensionName);
                        // Matches the row's typed member by dimension and id; with no constraint
                        // for the dimension the comparison is against null and no member is
                        // written.
                        var domainItem = typedDomainItems.FirstOrDefault(dom => dom.DimensionId == dimensionName && dom.Id.ToString() == domainItemConstraint?.Value);
                        if (domainItem != null)
                        {
                            if (shouldUseDimensionNames)
                            {
                                var typedDimEditableHeaderCellFormat = file.GetCellVisibleFormatDef(excelRowIndex, colIndex);
                                typedDimEditableHeaderCellFormat.Locked = true;
                                typedDimEditableHeaderCellFormat.FillPattern.Pattern = TFlxPatternStyle.Solid;
                                typedDimEditableHeaderCellFormat.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Background1, -0.05);
                                SetBorders(typedDimEditableHeaderCellFormat.Borders, CellBorders.Left | CellBorders.Right | CellBorders.Top | CellBorders.Bottom);
                                var typedDimEditableHeaderCellFormatIndex = file.AddFormat(typedDimEditableHeaderCellFormat);
                                file.SetCellValue(excelRowIndex, colIndex, domainItem.DisplayName, typedDimEditableHeaderCellFormatIndex);
                                colIndex++;
                            }

                            var format = file.GetCellVisibleFormatDef(excelRowIndex, colIndex);
                            format.Locked = true;
                            format.FillPattern.Pattern = TFlxPatternStyle.Solid;
                            format.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Background1, -0.05);
                            SetBorders(format.Borders, CellBorders.Left | CellBorders.Right | CellBorders.Top | CellBorders.Bottom);
                            var formatIndex = file.AddFormat(format);
                            file.SetCellValue(excelRowIndex, colIndex, domainItem.ElementValue, formatIndex); //element value actually
                            colIndex++;
                        }
                    }

                    // Explicit dimension labels follow the typed columns on the same row, in the
                    // order the row's constraints are listed.
                    var constraints = yConstraints.Where(cons => explicitDimensionsOnY.Keys.Contains(cons.Type)).ToList();
                    foreach (var constraint in constraints)
                    {
                        var dimInfoForPossibleValues = explicitDimensionsInfo.FirstOrDefault(en => en.Constraint == constraint.Type);
                        if (dimInfoForPossibleValues != null)
                        {
                            var member = dimInfoForPossibleValues.ExplicitPossibleValues.FirstOrDefault(mem => mem.Value == constraint.Value);
                            if (member != null)
                            {
                                var format = file.GetCellVisibleFormatDef(excelRowIndex, colIndex);
                                format.Locked = true;
                                format.FillPattern.Pattern = TFlxPatternStyle.Solid;
                                format.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Background1, -0.05);
                                SetBorders(format.Borders, CellBorders.Left | CellBorders.Right | CellBorders.Top | CellBorders.Bottom);
                                file.AddFormat(format);
                                file.SetCellValue(excelRowIndex, colIndex, member.Label);
                            }
                        }

                        // The column advances even when no member label was found, so later
                        // explicit dimensions keep their positions.
                        colIndex++;
                    }
                }
            }

            var optionalCellOffset = table.Definition.IsTypedRows ? 2 : 1;
            // Stays null until the first non-percent numeric cell, so tables with no such cell
            // never query the tags.
            bool? shouldUseReverseSignageConvention = null;

            foreach (var cell in table.Cells)
            {
                // Typed-row tables use an offset of 2 to skip the hidden import header row written
                // by CreateAHiddenRowForVariableRowImportTemplates; other tables use 1.
                var rowIndex = lastColumnHeaderRowIndex + optionalCellOffset + Math.Abs(cell.CellData.Y - yMax);
                var colIndex = cell.CellData.X + whereToStartInsertingTableColumnIndex;

                // Styling comes first because each number format step reads the visible format
                // back and changes only its Format. Any data type not handled in the switch is
                // styled but gets no value and no fact row.
                ApplyStyle(file, rowIndex, colIndex, rowIndex, colIndex, CellTypeEnum.ContentCell, cell.CellData.Borders, cell.CellData.DataType, TVFlxAlignment.top, THFlxAlignment.left, options);
                TFlxFormat format;
                // Holds the raw stored value. Numeric and multiple choice cells replace it before
                // writing.
                var cellValue = cell.Anchor.Data.Value;
                switch (cell.DataType)
                {
                    case DataType.Date:
                        // An empty date writes nothing and adds no fact row, but the cell keeps
                        // the content style.
                        if (!string.IsNullOrEmpty(cell.Anchor.Data.Value))
                        {
                            format = file.GetCellVisibleFormatDef(rowIndex, colIndex);
                            // The cell shows day, month and year. The time of day is dropped
                            // before the value is converted.
                            format.Format = "dd/mm/YYYY";
                            file.SetCellFormat(rowIndex, colIndex, file.AddFormat(format));
                            // Only the date part is kept, and the serial number respects the
                            // workbook's 1900 or 1904 date system.
                            var dateValue = Convert.ToDateTime(cell.Anchor.Data.Value, CultureInfo.InvariantCulture);
                            var excelDateTime = FlxDateTime.ToOADate(new DateTime(dateValue.Year, dateValue.Month, dateValue.Day), file.OptionsDates1904);
                            file.SetCellValue(rowIndex, colIndex, excelDateTime);
                            _excelFactListRows.Add(CreateExcelFactListRow(table, cell, excelDateTime, format.Format));
                        }
                        break;
                    case DataType.Numeric:
                        // The match ignores case and looks anywhere in the type name, so any type
                        // containing "percent" is shown as a percentage.
                        if (cell.Anchor.Data.Type.ToLower().Contains("percent"))
                        {
                            // An empty percentage still gets a "0%" format, an empty string value
                            // and a fact row, so the fact list covers every percent cell.
                            if (string.IsNullOrEmpty(cell.Anchor.Data.Value))
                            {
                                format = file.GetCellVisibleFormatDef(rowIndex, colIndex);
                                format.Format = "0%";
                                file.SetCellFormat(rowIndex, colIndex, file.AddFormat(format));
                                file.SetCellValue(rowIndex, colIndex, string.Empty);
                                _excelFactListRows.Add(CreateExcelFactListRow(table, cell, string.Empty, format.Format));
                            }
                            else
                            {
                                var significantDigits = cell.Anchor.Data.DisplayFormat.SignificantDecimals;
                                format = file.GetCellVisibleFormatDef(rowIndex, colIndex);
                                // The decimals of the percent format follow the cell's significant
                                // decimals. For example, 1 gives "0.0%;(0.0%)".
                                format.Format = GetPercentageFormat(significantDigits);
                                file.SetCellFormat(rowIndex, colIndex, file.AddFormat(format));
                                // The displayable value is a percentage number, so dividing by 100
                                // gives the fraction Excel expects with a % format; 12.5 becomes
                                // 0.125.
                                var actual = Convert.ToDecimal(_validationService.GetDisplayableValue(_currentDocumentService.CurrentDocument, _currentDocumentService.CurrentDocument.TagAnchors.TryFind(cell.Anchor.Id), string.Empty, true, true), CultureInfo.InvariantCulture) / 100;
                                file.SetCellValue(rowIndex, colIndex, actual);

                                _excelFactListRows.Add(CreateExcelFactListRow(table, cell, actual, format.Format));
                            }
                        }
                        else
                        {
                            // The sign convention is looked up once per table and then reused for
                            // every numeric cell.
                            if (!shouldUseReverseSignageConvention.HasValue)
                            {
                                shouldUseReverseSignageConvention = GetReverseSignageConvention(table);
                            }

                            // The value is computed with the table's sign convention and the scale
                            // options. Its text form decides whether anything is written.
                            var actualValue = GetXbrlActualValue(cell.Anchor.Data, shouldUseReverseSignageConvention.Value, options);
                            cellValue = actualValue.ToString();

                            format = file.GetCellVisibleFormatDef(rowIndex, colIndex);
                            // The same decimal rule as for percentages applies; 0 decimals give
                            // "#,##0;(#,##0)".
                            format.Format = GetNumericFormat(cell.Anchor.Data.DisplayFormat.SignificantDecimals);
                            file.SetCellFormat(rowIndex, colIndex, file.AddFormat(format));

                            if (string.IsNullOrEmpty(cellValue))
                            {
                                file.SetCellValue(rowIndex, colIndex, string.Empty);
                                _excelFactListRows.Add(CreateExcelFactListRow(table, cell, string.Empty, format.Format));
                            }
                            else
                            {
                                // The computed value is converted with the invariant culture, so
                                // it does not depend on the machine's decimal separator.
                                var val = Convert.ToDecimal(actualValue, CultureInfo.InvariantCulture);
                                file.SetCellValue(rowIndex, colIndex, val);
                                _excelFactListRows.Add(CreateExcelFactListRow(table, cell, val, format.Format));
                            }
                        }
                        break;
                    // Single choice dimension values are written as their stored text, and their
                    // fact rows carry no number format.
                    case DataType.SingleChoiceDimensions:
                    {
                        file.SetCellValue(rowIndex, colIndex, cellValue);
                        _excelFactListRows.Add(CreateExcelFactListRow(table, cell, cellValue));
                    }
                        break;
                    // Metric values are written as their stored text, also without a number format
                    // in the fact list.
                    case DataType.Metric:
                    {
                        file.SetCellValue(rowIndex, colIndex, cellValue);
                        _excelFactListRows.Add(CreateExcelFactListRow(table, cell, cellValue));
                    }
                        break;
                    case DataType.MultipleChoice:
                        {
                            var qNameElementName = GetQNamesElementName(cell);
                            // Each element name gets one hidden list column and named range per
                            // sheet; later cells with the same element reuse it.
                            if (!qNameNamedRangeNamesByElementName.TryGetValue(qNameElementName, out var dataValidationRangeStartPoint))
                            {

                                // These are the labels of the enumeration members for the cell's
                                // type and element in the table's taxonomy. They become the
                                // drop-down entries.
                                var enumerations = _validationService.GetEnumerationMembers(cell.Anchor.Data.Type, table.Reference.TaxonomyId, GetQNamesElementName(cell), true).Select(en => en.Label).ToList();

                                // qNameIndex is incremented before use, so each new list goes one
                                // column to the right of the last hidden column written for this
                                // sheet.
                                qNameIndex++;
                                file.SetCellValue(1, qNameIndex, qNameElementName);

                                // Values go in rows 2 onward below the element name in row 1 of
                                // the hidden column.
                                for (int x = 2; x <= enumerations.Count + 1; x++)
                                {
                                    file.SetCellValue(x, qNameIndex, enumerations[x - 2]);
                                }

                                var columnName = ExcelHelper.GetExcelColumnName(qNameIndex);
                                // For a list column named H with 3 members, the formula is
                                // ='Sheet'!$H$2:$H$4, covering rows 2 to 4 under the element name.
                                var firstFormulaValue = string.Format("='{0}'!${1}$2:${2}${3}", ProcessSheetName(file.SheetName), columnName, columnName, enumerations.Count + 1);
                                // The named range is prefixed RA_ plus the column letter, so names
                                // stay unique within the sheet.
                                dataValidationRangeStartPoint = "RA_" + columnName;
                                // Setting NameSheetIndex makes the name local to this table's
                                // sheet, so other sheets can reuse the same RA_ names.
                                var namedRange = new TXlsNamedRange
                                {
                                    Name = dataValidationRangeStartPoint,
                                    RangeFormula = firstFormulaValue,
                                    Hidden = true,
                                    NameSheetIndex = activeSheetCounter
                                };

                                file.SetNamedRange(namedRange);
                                file.SetColHidden(qNameIndex, true);
                                qNameNamedRangeNamesByElementName.Add(qNameElementName, dataValidationRangeStartPoint);
                            }

                            // The validation covers just this one cell and takes its entries from
                            // the named range, and the cell shows the formatted display value.
                            var range = new TXlsCellRange($"{ExcelHelper.GetExcelColumnName(colIndex)}{rowIndex}:{ExcelHelper.GetExcelColumnName(colIndex)}{rowIndex}");
                            file.AddDataValidation(range, GetDataValidationInfo($"={dataValidationRangeStartPoint}"));
                            cellValue = cell.Anchor.Data.FormattedDisplayValue;
                            format = file.GetCellVisibleFormatDef(rowIndex, colIndex);
                            file.SetCellFormat(rowIndex, colIndex, file.AddFormat(format));
                            file.SetCellValue(rowIndex, colIndex, cellValue);

                            _excelFactListRows.Add(CreateExcelFactListRow(table, cell, cellValue, format.Format));
                        }
                        break;
                }

                // Each content cell of a fixed-row import template gets its own named range so it
                // can be matched on re-import.
                if (!options.IsReport && !table.Definition.IsTypedRows)
                {
                    // The name comes from the cell item, and the formula points at exactly one
                    // cell, for example ='Sheet'!$E$9:$E$9 for column E, row 9.
                    var nameToUse = cell.GetNamedRangeValue();
                    var columnName = ExcelHelper.GetExcelColumnName(colIndex);
                    var firstFormulaValue = string.Format("='{0}'!${1}${2}:${3}${4}", ProcessSheetName(file.SheetName), columnName, rowIndex, columnName, rowIndex);
                    var namedRange = new TXlsNamedRange
                    {
                        Name = nameToUse,
                        RangeFormula = firstFormulaValue,
                        NameSheetIndex = activeSheetCounter
                    };

                    file.SetNamedRange(namedRange);
                }

                // A column gets its width only once, so later cells in the same column do not set
                // it again.
                if (!columnIndexWidthProcessed.Contains(colIndex))
                {
                    file.SetColWidth(colIndex, ContentCellsColumnWidth);
                    columnIndexWidthProcessed.Add(colIndex);
                }
            }

            // This holds every blocked cell of the definition, not only the rightmost ones. All of
            // them get a grey fill.
            var blockedRightMostCells = table.Definition.Cells.Where(cell => cell.IsBlocked).ToList();
            // DefaultIfEmpty(-1) keeps Max from throwing when no cell is blocked; -1 never equals
            // a real index, so no border is added.
            var columnIndexForTheRightMostBlockedCell = blockedRightMostCells.Select(cell => cell.X).DefaultIfEmpty(-1).Max(); // -1 if no blocked cells
            var rightMostColumnIndex = table.Definition.Columns - 1; // Actually the index
            var rowIndexForTheBottomLastBlockedCell = blockedRightMostCells.Select(cell => cell.Y).DefaultIfEmpty(-1).Max(); // -1 if no blocked
            var lastRowIndex = table.Definition.Rows - 1; // Actually the index
            int rowIndexLastColumnHeader = lastColumnHeaderRowIndex;

            // A blocked cell gets a right border only when it is in the rightmost blocked column
            // and that column is the table's last one, and likewise for the bottom border. With
            // Columns 6, blocked cells with X 5 get a right border.
            blockedRightMostCells.ForEach(ce =>
            {
                // Blocked cells use an offset of 1 regardless of typed rows.
                var rowIndex = rowIndexLastColumnHeader + 1 + Math.Abs(ce.Y - yMax);
                var colIndex = ce.X + whereToStartInsertingTableColumnIndex;
                var cellBorders = CellBorders.None;
                if (ce.X == columnIndexForTheRightMostBlockedCell && columnIndexForTheRightMostBlockedCell == rightMostColumnIndex)
                {
                    cellBorders = CellBorders.Right;
                }

                if (ce.Y == rowIndexForTheBottomLastBlockedCell && rowIndexForTheBottomLastBlockedCell == lastRowIndex)
                {
                    cellBorders = cellBorders | CellBorders.Bottom;
                }

                ApplyStyle(file, rowIndex, colIndex, rowIndex, colIndex, CellTypeEnum.GreyCell, cellBorders, DataType.NotSet, TVFlxAlignment.top, THFlxAlignment.center, options);

                if (!columnIndexWidthProcessed.Contains(colIndex))
                {
                    file.SetColWidth(colIndex, ContentCellsColumnWidth);
                    columnIndexWidthProcessed.Add(colIndex);
                }
            });
        }

        /// <summary>
        /// Scales are changed temporarily with notifications off to compute the value, then
        /// restored so the document is left as it was.
        /// </summary>
        private System.IComparable GetXbrlActualValue(IGenericDataObject dataObject, bool shouldUseReverseSignageConvention, DpmTablesToExcelExportOptions options)
        {
            // Disabling notifications means the scale changes below are not broadcast while the
            // value is computed.
            dataObject.DisableNotifications();
            var originalSourceScale = dataObject.SourceScale;
            var originalDestinationScale = dataObject.DestinationScale;
            if (options.IsReport)
            {
                // Reports convert to the chosen destination scale; templates treat the source as
                // absolute so raw values are exported.
                dataObject.DestinationScale = options.DestinationScale;
            }
            else
            {
                dataObject.SourceScale = Scale.Absolute;
            }

            // The report flag is passed to the service so it can choose how the value is produced
            // for reports.
            var actualValue = _validationService.GetXbrlActualValue(dataObject, string.Empty, shouldUseReverseSignageConvention, true, options.IsReport);

            // The scales are restored only after the service call returns. With no finally block,
            // an exception would leave them changed and notifications off.
            dataObject.SourceScale = originalSourceScale;
            dataObject.DestinationScale = originalDestinationScale;
            dataObject.EnableNotifications();
            return actualValue;
        }

        private string GetQNamesElementName(ITableDataCellItem tableDataCellItem)
        {
            // First throws if the anchor has no tags.
            var tagId = tableDataCellItem.Anchor.Tags.First();
            return _currentDocumentService.CurrentDocument.XbrlTags.Find(tagId).ElementName;
        }

        private bool GetReverseSignageConvention(ITableEditor table)
        {
            var tags = _currentDocumentService.CurrentDocument.XbrlTags.GetTagsByTableId(table.Reference.ReferenceId).ToList();
            // The convention of the first tag for the table applies to the whole table; with no
            // tags it is false.
            return tags.Any() && tags.First().UseReversedSignageConvention;
        }

        /// <summary>
        /// Writes the row headers left of the content, joining a cell's labels with line breaks and
        /// merging across ColSpan. It sets each header column's width from measured text, raises
        /// row heights for wide labels, and then styles the gaps inside tall headers.
        /// </summary>
        private void GenerateRowHeaders(XlsFile file, ITableEditor table, int rowOffset, int columnOffset, int whereToStartInsertingTableColumnIndex, int lastColumnHeaderRowIndex, DpmTablesToExcelExportOptions options)
        {
            // Typed dimension headers are left out; their captions come from
            // CreateAHiddenRowForVariableRowImportTemplates instead.
            var headers = table.Definition.CellData.Where(cell => cell.X < columnOffset && cell.Y >= (rowOffset) && !cell.IsTypedDimensionHeader).ToList();

            var rcCodeCoordinates = new List<CellInfo>();
            var rowCodeCoordinates = new List<CellInfo>();
            // Row headers start one row below the RC code row that follows the column headers.
            var yIndex = lastColumnHeaderRowIndex + 1;
            var minHeaderXCoordinate = 0;
            var minHeaderYCoordinate = 0;

            if (headers.Count > 0)
            {
                // The first header in CellData order sets the reference column and row. Headers in
                // that column are stacked in turn, while others are placed relative to it.
                minHeaderXCoordinate = headers.First().X;
                minHeaderYCoordinate = headers.First().Y;
            }

            var rowIndexesByColumnWidth = new Dictionary<int, List<int>>();
            var xLabelIndexToColumnWidth = new Dictionary<int, List<int>>();

            foreach (var headerCell in headers)
            {
                var rowIndex = yIndex;
                if (headerCell.X != minHeaderXCoordinate)
                {
                    // Headers outside the first header column are placed by their Y offset from
                    // the first header, not by the running row counter.
                    rowIndex = lastColumnHeaderRowIndex + 1 + (headerCell.Y - minHeaderYCoordinate);
                }

                var colIndex = headerCell.X + whereToStartInsertingTableColumnIndex;
                // The running row moves below the header's full span, so a header with RowSpan 3
                // at row 10 makes the next one start at row 13.
                var indexDifference = headerCell.RowSpan - 1;
                if (indexDifference == 0)
                {
                    yIndex = rowIndex + 1;
                }
                else
                {
                    yIndex = rowIndex + indexDifference + 1;
                }

                var allLabelsOfACell = GetAllLabelsOfACell(headerCell);
                var cellValue = string.Empty;

                foreach (var label in allLabelsOfACell)
                {
                    cellValue = string.IsNullOrEmpty(cellValue) ? label : cellValue + "\n" + label;
                }

                file.SetCellValue(rowIndex, colIndex, cellValue);

                var mergeRowIndex = rowIndex + headerCell.RowSpan - 1;
                // Each row covered by a tall header is recorded so the gap filling pass at the end
                // can give the uncovered cells borders and fill.
                if (headerCell.RowSpan > 1)
                {
                    for (var x = rowIndex; x <= mergeRowIndex; x++)
                    {
                        rowCodeCoordinates.Add(new CellInfo(x, colIndex, string.Empty));
                    }
                }

                // Despite its name, mergeColumnIndex holds the bottom row of the range, which
                // always equals rowIndex, so row header merges are horizontal only.
                var mergeColumnIndex = rowIndex;
                var currentColIndex = colIndex + headerCell.ColSpan - 1;
                if (headerCell.ColSpan > 1)
                {
                    // A header with ColSpan 2 in column 3 is merged over columns 3 and 4 of its
                    // row.
                    file.MergeCells(rowIndex, colIndex, mergeColumnIndex, currentColIndex);
                    for (var x = rowIndex; x <= mergeColumnIndex; x++)
                    {
                        rcCodeCoordinates.Add(new CellInfo(x, colIndex, string.Empty));
                    }
                }
                else 
                {
                    mergeColumnIndex = rowIndex;
                    currentColIndex = colIndex;
                    rcCodeCoordinates.Add(new CellInfo(rowIndex, colIndex, string.Empty));
                }

                var borders = headerCell.Borders;
                // Row headers always get left and top borders. Right and bottom borders appear
                // only where the definition sets them.
                var blockBorders = CellBorders.Left | CellBorders.Top;

                if (borders.HasFlag(CellBorders.Right))
                {
                    blockBorders = blockBorders | CellBorders.Right;
                }

                if (borders.HasFlag(CellBorders.Bottom))
                {
                    blockBorders = blockBorders | CellBorders.Bottom;
                }

                ApplyStyle(file, rowIndex, colIndex, mergeColumnIndex, currentColIndex, CellTypeEnum.RowHeaderCell, blockBorders, headerCell.DataType, TVFlxAlignment.top, THFlxAlignment.left, options);

                // Text width in pixels times 36.66 approximates Excel column width units; 100
                // pixels gives 3666.
                var valueSize = TextRenderer.MeasureText(cellValue, new Font("Arial", 10));
                var width = Convert.ToInt32(valueSize.Width * 36.66);
                // Unclamped widths are kept per sheet row here, so the row height step below can
                // see labels wider than the maximum.
                if (!xLabelIndexToColumnWidth.ContainsKey(rowIndex))
                {
                    xLabelIndexToColumnWidth.Add(rowIndex, new List<int> { width });
                }
                else
                {
                    xLabelIndexToColumnWidth[rowIndex].Add(width);
                }

                // Merged cells take the minimum width because the span provides the room.
                if (width < MinRowHeadersColumnWidth || headerCell.ColSpan > 1) // Multiple or typed constraints create large labels which don't fit in one column
                {
                    width = MinRowHeadersColumnWidth;
                }

                if (width > MaxRowHeadersColumnWidth)
                {
                    width = MaxRowHeadersColumnWidth;
                }

                // rowIndexesByColumnWidth is keyed by sheet column and collects the clamped
                // widths. Each column later takes the largest of them.
                if (!rowIndexesByColumnWidth.ContainsKey(colIndex))
                {
                    rowIndexesByColumnWidth.Add(colIndex, new List<int> { width });
                }
                else
                {
                    rowIndexesByColumnWidth[colIndex].Add(width);
                }
            }

            var lastColumnToCheck = 0;
            if (rowIndexesByColumnWidth.Keys.Count > 0)
            {
                // Assumes dictionary keys come out in insertion order, so the last key is the
                // rightmost header column.
                lastColumnToCheck = rowIndexesByColumnWidth.Keys.Last() - 1;
            }

            // blockedCellToCheck is true when no row header has more than one label. Only when it
            // is false do the widened column and the narrowed RC column below apply.
            var blockedCellToCheck = !headers.Any(cell => cell.Labels.Count > 1); // Multiple constraints created large labels for the last column, no need to check this in those cases

            foreach (var columnWidth in rowIndexesByColumnWidth)
            {
                // lastColumnToCheck is one less than the last key, so keys 2, 3 and 4 make column
                // 3 the one widened to the maximum.
                if (columnWidth.Key == lastColumnToCheck && !blockedCellToCheck)
                {
                    file.SetColWidth(columnWidth.Key, MaxRowHeadersColumnWidth);
                }
                else
                {
                    file.SetColWidth(columnWidth.Key, columnWidth.Value.Distinct().Max());
                }
            }

            foreach (var xLabelIndex in xLabelIndexToColumnWidth)
            {
                var factor = 1;
                var xLabelColumn = xLabelIndex.Value.Max();
                var rowHeightNeedsToBeChanged = false;
                if (xLabelColumn > MaxRowHeadersColumnWidth)
                {
                    rowHeightNeedsToBeChanged = true;
                    // A label wider than the maximum wraps; each full maximum width adds one line
                    // of 255 twips. A width of 30000 gives factor 1+2 = 3.
                    factor = factor + Convert.ToInt32((xLabelColumn / MaxRowHeadersColumnWidth));
                }

                if (rowHeightNeedsToBeChanged)
                    {
                        file.SetRowHeight(xLabelIndex.Key, factor * 255);
                }
            }

            // This is the header cell in the column just left of the content, or null when there
            // is none. It holds the row RC codes.
            var blockedHeaderCell = headers.Where(cell => cell.X == (columnOffset - 1)).DefaultIfEmpty(null).First();
            if (blockedHeaderCell != null && !blockedCellToCheck)
            {
                // This must run after the width loop above, since it overrides the width that loop
                // gave the same column.
                file.SetColWidth(whereToStartInsertingTableColumnIndex + blockedHeaderCell.X, RcCodeColumnWidth);
            }

            // Gap filling works inside the bounding box of all rows covered by tall headers,
            // styling each cell that has no header value of its own.
            if (rowCodeCoordinates.Count > 0)
            {
                // Rows and columns are taken separately, so the box runs from the smallest to the
                // largest of each.
                var rows = rowCodeCoordinates.Select(r => r.RowIndex).Distinct().ToList();
                var cols = rowCodeCoordinates.Select(r => r.ColumnIndex).Distinct().ToList();
                var startColumnIndex = cols.Min();
                var endColumnIndex = cols.Max();
                var startRowIndex = rows.Min();
                var endRowIndex = rows.Max();

                for (var rowIndex = startRowIndex; rowIndex <= endRowIndex; rowIndex++)
                {
                    var columnIndicesWithValue = rcCodeCoordinates.Where(info => info.RowIndex == rowIndex).Select(info => info.ColumnIndex).Distinct().ToList();
                    for (var columnIndex = startColumnIndex; columnIndex <= endColumnIndex; columnIndex++)
                    {
                        // Cells that already hold a header value keep their style; only the gaps
                        // inside merged row headers are filled.
                        if (columnIndicesWithValue.Contains(columnIndex)) continue;
                        var border = CellBorders.Left;
                        if (rowIndex == endRowIndex)
                        {
                            border = border | CellBorders.Bottom;
                        }
                        else
                        {
                            // If next row does not have a value for the current column
                            var rowIndexToCheck = rowIndex + 1;
                            if (!rowCodeCoordinates.Any(cell => cell.ColumnIndex == columnIndex && cell.RowIndex == rowIndexToCheck))
                            {
                                border = border | CellBorders.Bottom;
                            }
                        }

                        if (rowIndex == startRowIndex)
                        {
                            border = border | CellBorders.Top;
                        }
                        else
                        {
                            // If previous row did not have a value for the current column
                            var rowIndexToCheck = rowIndex - 1;
                            if (!rowCodeCoordinates.Any(cell => cell.ColumnIndex == columnIndex && cell.RowIndex == rowIndexToCheck))
                            {
                                border = border | CellBorders.Top;
                            }
                        }
                        
                        ApplyStyle(file, rowIndex, columnIndex, rowIndex, columnIndex, CellTypeEnum.RowHeaderCell, border, DataType.Metric, TVFlxAlignment.top, THFlxAlignment.left, options);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the column headers from sheet row whereToStartInsertingTableRowIndex, merges them
        /// across ColSpan and styles them, and puts extra labels in an RC code row below. It
        /// returns the header cells, the next hidden list column and that RC row. For typed-row
        /// tables it also adds drop-down lists, the hidden header row, pre-formatted input rows,
        /// grey blocked columns and unlocked leading columns.
        /// </summary>
        private void GenerateColumnHeaders(XlsFile file, int activeSheetCounter, ITableEditor table, int extraColumnsForVariableRowTable, int rowOffset, int columnOffset, int whereToStartInsertingTableRowIndex, int whereToStartInsertingTableColumnIndex, out List<ITableCellData> colHeaderCells, out int qNameIndex, out int lastColumnHeaderRowIndex, ApplicationTaxonomy taxonomy, DpmTablesToExcelExportOptions options)
        {
            var qnamesInfo = new Dictionary<int, List<string>>();
            // Column headers are the cells at or right of ColumnOffset and above RowOffset.
            colHeaderCells = table.Definition.CellData.Where(cell => cell.X >= (columnOffset) && cell.Y < rowOffset).ToList();

            // Max throws if the table has no column header cells.
            var lastYCoordinate = colHeaderCells.Select(cell => cell.Y).Max();

            var isTypedRows = table.Definition.IsTypedRows;

            // This is the largest RowSpan minus one. Headers spanning 1 and 2 rows give 1.
            var levelsOnYAxis = colHeaderCells.Select(ce => ce.RowSpan).Max() - 1;

            var rcCodeCoordinates = new List<CellInfo>();
            var uneditableCellCoordinates = new List<CellInfo>();

            // currentRowIndex ends as the bottom row of the last header processed, so the order of
            // CellData decides where the RC row goes.
            var currentRowIndex = whereToStartInsertingTableRowIndex - 1;
            foreach (var colHeaderCell in colHeaderCells)
            {
                // Y is counted from the start row, so Y 0 is row 5 and Y 1 is row 6.
                var rowIndex = whereToStartInsertingTableRowIndex + colHeaderCell.Y;
                currentRowIndex = rowIndex;
                var colIndex = colHeaderCell.X + whereToStartInsertingTableColumnIndex;

                var indexDifference = colHeaderCell.RowSpan - 1;
                // The rows under a tall header are not merged. They are collected and styled as
                // plain header cells after the loop, for example row 6 for a RowSpan 2 header at
                // row 5.
                if (indexDifference > 0)
                {
                    currentRowIndex = rowIndex + indexDifference;
                    for (var x = rowIndex + 1; x <= currentRowIndex; x++)
                    {
                        uneditableCellCoordinates.Add(new CellInfo(x, colIndex, string.Empty));
                    }
                }

                // Choice columns collect their enumeration labels once per sheet column. The first
                // header cell seen for a column decides its list.
                if (colHeaderCell.DataType == DataType.SingleChoiceDimensions || colHeaderCell.DataType == DataType.MultipleChoice)
                {
                    if (!qnamesInfo.ContainsKey(colIndex))
                    {
                        var enumerations = _validationService.GetEnumerationMembers(colHeaderCell.TypeName, table.Reference.TaxonomyId, colHeaderCell.ElementName, true).Select(en => en.Label).ToList();
                        qnamesInfo.Add(colIndex, enumerations);
                    }
                }

                var allLabelsOfACell = GetAllLabelsOfACell(colHeaderCell);
                var cellValue = allLabelsOfACell.First();

                // A header is on the last row if it spans to the bottom level or sits at the last
                // Y, where the type suffix is appended for typed rows.
                var lastRow = levelsOnYAxis == colHeaderCell.SpannedY - 1 || lastYCoordinate == colHeaderCell.Y;

                if (isTypedRows && lastRow)
                {
                    // The type goes on a new line in brackets, so a header "Amount" of a numeric
                    // column reads "Amount" followed by "(Numeric)".
                    cellValue = cellValue + "\n(" + GetHeaderType(colHeaderCell, taxonomy) + ")";
                }

                file.SetCellValue(rowIndex, colIndex, cellValue);
                if (allLabelsOfACell.Count > 1)
                {
                    for (var x = 2; x <= allLabelsOfACell.Count; x++)
                    {
                        // Extra labels beyond the first are written as RC code cells on the row
                        // below the column headers.
                        rcCodeCoordinates.Add(new CellInfo(rowIndex, colIndex, allLabelsOfACell[x - 1]));
                    }
                }

                var mergeRowIndex = rowIndex;
                // A header with X 2 and ColSpan 3, with content starting at column 2, covers
                // columns 4 to 6.
                var mergeColumnIndex = colHeaderCell.X + colHeaderCell.ColSpan + whereToStartInsertingTableColumnIndex - 1;
                if (colHeaderCell.ColSpan > 1)
                {
                    file.MergeCells(rowIndex, colIndex, mergeRowIndex, mergeColumnIndex);
                }
                else
                {
                    mergeRowIndex = rowIndex;
                    mergeColumnIndex = colIndex;
                }

                var borders = colHeaderCell.Borders;
                // Column headers always get left and right borders, and a top border only where
                // the definition sets one. The bottom edge comes from the RC row.
                var blockBorders = CellBorders.Left | CellBorders.Right;

                if (borders.HasFlag(CellBorders.Top))
                {
                    blockBorders = blockBorders | CellBorders.Top;
                }

                ApplyStyle(file, rowIndex, colIndex, mergeRowIndex, mergeColumnIndex, CellTypeEnum.ColumnHeaderCell, blockBorders, colHeaderCell.DataType, TVFlxAlignment.top, THFlxAlignment.center, options);
            }

            foreach (var noEditableCell in uneditableCellCoordinates)
            {
                ApplyStyle(file, noEditableCell.RowIndex, noEditableCell.ColumnIndex, noEditableCell.RowIndex, noEditableCell.ColumnIndex, CellTypeEnum.ColumnHeaderCell, CellBorders.Left | CellBorders.Right, DataType.Metric, TVFlxAlignment.bottom, THFlxAlignment.center, options);
            }

            var maxColumnHeaderX = colHeaderCells.Select(cell => cell.X).Max();

            // The row after the last header row holds RC codes and marks where row headers and
            // content begin.
            lastColumnHeaderRowIndex = currentRowIndex + 1;
            // Hidden list columns start past the rightmost table column with room for the margin
            // and typed-row columns, so they never overlap visible data.
            var qNameIndexInitialValue = table.Definition.IsTypedRows ? maxColumnHeaderX + extraColumnsForVariableRowTable + 3 : maxColumnHeaderX + 3;
            qNameIndex = qNameIndexInitialValue;

            foreach (var rcCoordinate in rcCodeCoordinates)
            {
                GenerateRCCodeCells(file, lastColumnHeaderRowIndex, rcCoordinate, options);
            }

            var minX = colHeaderCells.Select(headerCell => headerCell.X).Min() + whereToStartInsertingTableColumnIndex;
            var maxX = colHeaderCells.Select(headerCell => headerCell.X).Max() + whereToStartInsertingTableColumnIndex;

            // When no header has any label, the RC row is still drawn with borders across the full
            // column range so the block is closed.
            if (!colHeaderCells.Any(cell => cell.Labels.Any()))
            {
                for (var columnIndex = minX; columnIndex <= maxX; columnIndex++)
                {
                    ApplyStyle(file, lastColumnHeaderRowIndex, columnIndex, lastColumnHeaderRowIndex, columnIndex, CellTypeEnum.ColumnHeaderCell, CellBorders.Left | CellBorders.Right | CellBorders.Bottom, DataType.Numeric, TVFlxAlignment.bottom, THFlxAlignment.center, options);
                }
            }

            // Both calls move qNameIndex by ref, and GenerateContentCells goes on from the final
            // value, so each hidden list column gets a distinct position.
            InsertQNameListForContentCells(file, activeSheetCounter, qnamesInfo, table, ref qNameIndex, lastColumnHeaderRowIndex, options);
            // The keys of the returned map are the sheet columns of percent headers. They are used
            // below to give empty input rows a percent format.
            var columnIndicesToCheck = CreateAHiddenRowForVariableRowImportTemplates(file, activeSheetCounter, table, extraColumnsForVariableRowTable, lastColumnHeaderRowIndex, ref qNameIndex, taxonomy, options, Settings.Default.ExcelShouldUseDimensionNames);
            // Tables without typed rows have fixed rows and need no input rows, blocked columns or
            // leading typed columns.
            if (!table.Definition.IsTypedRows)
            {
                return;
            }

            List<int> blockedColumnIndices = GetBlockedColumnIndices(table, minX).ToList();
            // These are the sheet columns of the content area; minX 6 and maxX 9 give 6, 7, 8 and
            // 9.
            var columnIndices = Enumerable.Range(minX, maxX - minX + 1).ToList();
            foreach (var column in columnIndices.Except(blockedColumnIndices))
            {
                // The first editable typed row sits two rows below the column headers when
                // importing (one hidden header row in between) and one row below in report mode,
                // matching the offset in GenerateContentCells.
                var nonEditableRowIndex = (table.Definition.IsTypedRows ? options.IsReport ? lastColumnHeaderRowIndex - 1 : lastColumnHeaderRowIndex : lastColumnHeaderRowIndex) + 1;
                nonEditableRowIndex = table.Definition.IsTypedRows ? nonEditableRowIndex + 1 : nonEditableRowIndex;
                ApplyStyle(file, nonEditableRowIndex, column, nonEditableRowIndex, column, CellTypeEnum.ContentCell, CellBorders.Left | CellBorders.Right | CellBorders.Top | CellBorders.Bottom, DataType.Metric, TVFlxAlignment.top, THFlxAlignment.left, options);
                var needsToBePercentage = columnIndicesToCheck.ContainsKey(column);
                var emptyFormat = file.GetCellVisibleFormatDef(nonEditableRowIndex, column);
                // ApplyStyle locks every cell of a protected report, so unlocking here keeps the
                // input rows editable in both modes.
                emptyFormat.Locked = false;
                if (needsToBePercentage)
                {
                    // Percent input columns always get two decimals, whatever the column's own
                    // decimals.
                    emptyFormat.Format = "0.00%";
                }

                var emptyFormatAdded = file.AddFormat(emptyFormat);
                // Pre-formats 500 empty rows per column so users can add variable rows that keep
                // the unlocked and percentage formats under sheet protection.
                for (var rowVal = nonEditableRowIndex; rowVal <= ExcelTemplateConstants.MaxVariableRowCount + nonEditableRowIndex - 1; rowVal++)
                {
                    file.SetCellFormat(rowVal, column, emptyFormatAdded);
                }
            }

            // With lastColumnHeaderRowIndex 8, the import case gives 10 and the report case gives
            // 8.
            var blockRowIndex = (table.Definition.IsTypedRows ? options.IsReport ? lastColumnHeaderRowIndex - 1 : lastColumnHeaderRowIndex : lastColumnHeaderRowIndex) + 1;
            blockRowIndex = table.Definition.IsTypedRows && !options.IsReport ? blockRowIndex + 1 : blockRowIndex;
            var columnIndicesBlockStart = extraColumnsForVariableRowTable;
            // The range starts minX minus one minus the extra column count. With minX 8 and 4
            // extra columns it is 3, and the loop below styles columns 3 to 7.
            var faultyFirstBlockedColumnIndex = minX - 1 - columnIndicesBlockStart;
            // In report mode the hidden header row is absent, so the grey block extends one row
            // further to cover the same 500 data rows.
            var lastRowIndex = options.IsReport ? ExcelTemplateConstants.MaxVariableRowCount + blockRowIndex : ExcelTemplateConstants.MaxVariableRowCount + blockRowIndex - 1;

            foreach (var columnIndex in blockedColumnIndices)
            {
                // The right border goes only on the table's last column. The bottom border is
                // added once the last row is reached and stays for that column.
                var border = columnIndex == columnIndices.Last() ? CellBorders.Right : CellBorders.None;
                for (var rowIndex = blockRowIndex; rowIndex <= lastRowIndex; rowIndex++)
                {
                    if (rowIndex == lastRowIndex)
                    {
                        border = border | CellBorders.Bottom;
                    }

                    ApplyStyle(file, rowIndex, columnIndex, rowIndex, columnIndex, CellTypeEnum.GreyCell, border, DataType.NotSet, TVFlxAlignment.top, THFlxAlignment.left, options);
                }
            }

            // The leading typed columns are painted as typed domain info cells and unlocked row by
            // row, so users can enter typed member values under protection.
            for (var column = faultyFirstBlockedColumnIndex; column <= columnIndicesBlockStart + faultyFirstBlockedColumnIndex; column++)
            {
                for (var rowIndex = blockRowIndex; rowIndex <= lastRowIndex; rowIndex++)
                {
                    ApplyStyle(file, rowIndex, column, rowIndex, column, CellTypeEnum.VariableRowTypedDomainInfoHeaderCell, CellBorders.Left | CellBorders.Right | CellBorders.Top | CellBorders.Bottom, DataType.Metric, TVFlxAlignment.top, THFlxAlignment.left, options);

                    var formatValue = file.GetCellVisibleFormatDef(rowIndex, column);
                    formatValue.Locked = false;
                    var formatValueAdded = file.AddFormat(formatValue);
                    file.SetCellFormat(rowIndex, column, formatValueAdded);
                }
            }
        }

        /// <summary>
        /// Blocked column indexes are stored relative to the content area and are moved into sheet
        /// columns, so index 1 with offset 6 becomes column 7.
        /// </summary>
        private static IEnumerable<int> GetBlockedColumnIndices(ITableEditor tableEditor, int offset)
        {
            return tableEditor.Definition.BlockedColumnIndices.Select(ci => ci + offset);
        }

        /// <summary>
        /// Builds the type text shown under the last column header of typed-row tables. It uses the
        /// cell's data type, plus a base64 restricted type name when found. Otherwise it falls back
        /// to the element's overridden base type, or to "NotSet".
        /// </summary>
        private string GetHeaderType(ITableCellData headerCell, ApplicationTaxonomy taxonomy)
        {
            // Only a type restricted to the base64 binary item type adds its name, without prefix,
            // to the data type label.
            var xBRLType = taxonomy.GetTypesByName(headerCell.TypeName).TryFirst(tbn => tbn.Restrictions.Any(r => r.Value == "xbrli:base64BinaryItemType")).FastMap(t => t.TypeName);
            if (headerCell.DataType != DataType.NotSet) // first check for match in data type
            {
                // Takes the type name after the namespace prefix, so a prefixed name yields its
                // local part.
                return xBRLType.MatchResult(t => headerCell.DataType.ToString()  + ", " + t.Remove(0,t.IndexOf(":")+1), () => headerCell.DataType.ToString());
            }

            var taxonomyNode = taxonomy.TryGetFirstTaxonomyNodeByElementName(headerCell.ElementName);
            if (taxonomyNode.OverriddenTypeDefinition != null)
            {
                return taxonomyNode.OverriddenTypeDefinition.BaseType;
            }

            return DataType.NotSet.ToString();
        }

        /// <summary>
        /// For each content column with a choice list, this writes the list into a new hidden
        /// column, names it RA_ plus the column name, and adds a drop-down to the content column.
        /// In report mode it does nothing and qNameIndex stays the same.
        /// </summary>
        private void InsertQNameListForContentCells(XlsFile file, int activeSheetCounter, Dictionary<int, List<string>> qnamesInfo, ITableEditor table, ref int qNameIndex, int lastColumnHeaderRowIndex, DpmTablesToExcelExportOptions options)
        {
            // Drop-down list columns are only written for import templates.
            if (!options.IsReport)
            {
                foreach (var kvQnames in qnamesInfo)
                {
                    qNameIndex = qNameIndex + 1;
                    // Row 1 of the hidden column holds the content column's sheet index, not an
                    // element name as in GenerateContentCells.
                    file.SetCellValue(1, qNameIndex, kvQnames.Key);
                    var x = 2;
                    foreach (var enumerationValue in kvQnames.Value)
                    {
                        file.SetCellValue(x, qNameIndex, enumerationValue);
                        x++;
                    }

                    var columnName = ExcelHelper.GetExcelColumnName(qNameIndex);
                    var firstFormulaValue = string.Format("='{0}'!${1}$2:${2}${3}", ProcessSheetName(file.SheetName), columnName, columnName, kvQnames.Value.Count + 1);
                    var dataValidationRangeStartPoint = "RA_" + columnName;
                    var namedRange = new TXlsNamedRange
                    {
                        Name = dataValidationRangeStartPoint,
                        RangeFormula = firstFormulaValue,
                        Hidden = true,
                        NameSheetIndex = activeSheetCounter
                    };

                    file.SetNamedRange(namedRange);
                    var currentRow = lastColumnHeaderRowIndex+1; // account for first editable row
                    // With an RC row of 7, the drop-down starts at row 8, or at row 9 for
                    // typed-row tables, whose hidden header row sits in between.
                    currentRow = table.Definition.IsTypedRows ? currentRow + 1 : currentRow;
                    // The drop-down applies from the first editable row down to 1048576, the last
                    // row of an xlsx sheet, so rows added later still get the list.
                    var range = new TXlsCellRange(string.Format("{0}{1}:{2}1048576", ExcelHelper.GetExcelColumnName(kvQnames.Key), currentRow, ExcelHelper.GetExcelColumnName(kvQnames.Key)));
                    file.AddDataValidation(range, GetDataValidationInfo("=" + dataValidationRangeStartPoint));
                    file.SetColHidden(qNameIndex, true);
                }
            }
        }

        /// <summary>
        /// The label is always written to the RC row of its column. The row stored in the CellInfo
        /// is not used, and the cell gets left, right and bottom borders.
        /// </summary>
        private void GenerateRCCodeCells(XlsFile file, int lastColumnHeaderRowIndex, CellInfo cellToProcess, DpmTablesToExcelExportOptions options)
        {
            file.SetCellValue(lastColumnHeaderRowIndex, cellToProcess.ColumnIndex, cellToProcess.CellValue);
            var borders = CellBorders.Left | CellBorders.Right | CellBorders.Bottom;
            ApplyStyle(file, lastColumnHeaderRowIndex, cellToProcess.ColumnIndex, lastColumnHeaderRowIndex, cellToProcess.ColumnIndex, CellTypeEnum.ColumnHeaderCell, borders, DataType.Numeric, TVFlxAlignment.bottom, THFlxAlignment.center, options);
        }

        /// <summary>
        /// For typed-row tables it writes one header per input column on the row below the RC row,
        /// in the column order from GetHeaders. Only import templates get this row, and it is
        /// hidden and named. It also writes captions over the leading typed columns, and returns
        /// the percent columns mapped to their first data row.
        /// </summary>
        private Dictionary<int, int> CreateAHiddenRowForVariableRowImportTemplates(XlsFile file, int activeSheetCounter, ITableEditor table, int extraColumnsForVariableRowTable, int lastColumnHeaderRowIndex, ref int qNameIndex, ApplicationTaxonomy taxonomy, DpmTablesToExcelExportOptions options, bool shouldUseDimensionNames)
        {
            var columnIndicesToCheck = new Dictionary<int, int>();
            if (table.Definition.IsTypedRows)
            {
                // The hidden header row is the row right below the RC row, which is why input rows
                // in import templates start two rows below the column headers.
                var rowIndex = lastColumnHeaderRowIndex + 1;
                var headers = GetHeaders(table, TaggingHelper.GetExplicitElementsInfo(Axis.Y, taxonomy, table.Definition));

                var colIndex = 2;
                var currentHeaderNumber = extraColumnsForVariableRowTable;
                // counter limits how many leading columns get captions, and first switches between
                // name and domain captions.
                var counter = 1;
                var first = true;
                foreach (var header in headers)
                {
                    if (header.DataType == DataType.Numeric && header.Type != null && header.Type.ToLower().Contains("percent"))
                    {
                        // Records percent columns so their empty input rows get a percentage
                        // format.
                        columnIndicesToCheck.Add(colIndex, rowIndex + 1);
                    }

                    if (!options.IsReport)
                    {
                        file.SetCellValue(rowIndex, colIndex, header.Header);
                        if (header.IsTypedDomainItemHeader) 
                        {
                            ApplyStyle(file, rowIndex, colIndex, rowIndex, colIndex, CellTypeEnum.VariableRowTypedDomainInfoHeaderCell, CellBorders.Left | CellBorders.Right | CellBorders.Top | CellBorders.Bottom, DataType.Metric, TVFlxAlignment.bottom, THFlxAlignment.center, options);
                        }
                        else
                        {
                            ApplyStyle(file, rowIndex, colIndex, rowIndex, colIndex, CellTypeEnum.ColumnHeaderCell, CellBorders.Left | CellBorders.Right | CellBorders.Top | CellBorders.Bottom, DataType.Metric, TVFlxAlignment.bottom, THFlxAlignment.center, options);
                        }

                        file.SetColWidth(colIndex, ContentCellsColumnWidth);
                        // Explicit dimension columns and X choice columns with known values get a
                        // drop-down list down the whole column.
                        if (header.DataType == DataType.MultipleChoice && header.PossibleCellValues.Count > 0)
                        {
                            var qnamesInfoForFirstTypedDimensionHeaderColumn = new Dictionary<int, List<string>> { { colIndex, header.PossibleCellValues } };
                            InsertQNameListForContentCells(file, activeSheetCounter, qnamesInfoForFirstTypedDimensionHeaderColumn, table, ref qNameIndex, lastColumnHeaderRowIndex, options);
                        }
                    }

                    // Only the first typed header columns, up to the extra column count plus one,
                    // get a merged caption above them.
                    if (counter <= currentHeaderNumber + 1)
                    {
                        // Without dimension names, there is no name column, so every caption takes
                        // the domain form and its comment.
                        if (!shouldUseDimensionNames)
                        {
                            first = false;
                        }

                        string commentString;
                        string displayValue;
                        // With dimension names on, captions alternate between the display name
                        // column and the domain value column.
                        if (first)
                        {
                            commentString = Resources.ExportToExcelNameComment;
                            displayValue = header.HeaderDisplayName;
                            first = false;
                        }
                        else
                        {
                            commentString = Resources.ExportToExcelDomainNameComment;
                            // HeaderDisplayName is used as a format string, and the raw header is
                            // put in wherever it has a placeholder.
                            displayValue = string.Format(header.HeaderDisplayName, header.Header);
                            first = true;
                        }

                        // Merges from row 5, where the column headers start, down to the row above
                        // the hidden header, so the typed dimension caption spans the whole header
                        // block.
                        file.MergeCells(5, colIndex, rowIndex - 1, colIndex);
                        ApplyStyle(file, 5, colIndex, rowIndex - 1, colIndex, CellTypeEnum.VariableRowTypedDomainInfoHeaderCell, CellBorders.Left | CellBorders.Right | CellBorders.Top | CellBorders.Bottom, DataType.Metric, TVFlxAlignment.bottom, THFlxAlignment.center, options);

                        file.SetCellValue(5, colIndex, displayValue);
                        var valueSize = TextRenderer.MeasureText(displayValue, new Font("Arial", 10));
                        var width = Convert.ToInt32(valueSize.Width * 36.66);
                        // Captions start at three lines of height. A width of 30000 adds 30000 /
                        // 12831 = 2 by integer division, giving 5 × 255 for the row above the
                        // hidden row.
                        int factor = 3;
                        if (width > MaxRowHeadersColumnWidth)
                        {
                            factor = factor + Convert.ToInt32(width / MaxRowHeadersColumnWidth);
                            file.SetRowHeight(rowIndex - 1, factor * 255);
                        }

                        if (header.DataType != DataType.MultipleChoice)
                        {
                            // Multiple choice headers, which are explicit dimension columns, get
                            // no comment on their caption.
                            FlexCelHelper.AddComment(file, commentString, 5, colIndex);
                        }

                        // counter only moves for captioned columns, so it counts captions and not
                        // all headers.
                        counter++;
                    }

                    colIndex++;
                }

                if (headers.Count > 0 && !options.IsReport)
                {
                    var columnName = ExcelHelper.GetExcelColumnName(2);
                    // The name points at column 2 of the hidden row, for example ='Sheet'!$B$9
                    // when the hidden row is 9, the first typed value cell.
                    var columnDefinition = string.Format("='{0}'!${1}${2}", ProcessSheetName(file.SheetName), columnName, rowIndex);

                    var namedRange = new TXlsNamedRange
                    {
                        Name = "_ImportRangeStart",
                        RangeFormula = columnDefinition,
                        NameSheetIndex = activeSheetCounter
                    };
                    file.SetNamedRange(namedRange);

                    // The row holding the raw header names is hidden but marked by
                    // _ImportRangeStart so a re-import can find where the typed data begins.
                    file.SetRowHidden(rowIndex, true);
                }
            }

            return columnIndicesToCheck;
        }

        /// <summary>
        /// Activates the sheet by its 1-based index before naming it, and every later write in the
        /// table export goes to this active sheet. The context records the name as read back from
        /// the workbook.
        /// </summary>
        private static Data.ExcelTableContext SetSheetName(ExcelFile file, ITableEditor table, string sheetName, int activeSheetIndex, bool isReport)
        {
            file.ActiveSheet = activeSheetIndex;
            file.SheetName = sheetName;
            return new ExcelTableContext(table, file.SheetName, isReport, Settings.Default.ExcelShouldUseDimensionNames);
        }

        /// <summary>
        /// Tables that are not typed get 0 extra columns, so their content starts at column 2.
        /// </summary>
        private int GetExtraColumnsCount(ITableEditor table, bool shouldUseDimensionNames)
        {
            var extraColumns = 0;
            if (table.Definition.IsTypedRows)
            {
                var explicitDimensionsOnY = table.Definition.GetExplicitDimensionConstraintValuesByType(Axis.Y).Keys.Count();
                var numberOfErrorGenerationColumns = shouldUseDimensionNames ? 2 : 1;
                // Each typed dimension takes one column, or two when a display name column is
                // added, plus one per explicit Y dimension; one is subtracted because the first
                // column is already counted as the start column. Example: 2 typed dimensions with
                // names and 1 explicit dimension give 2*2-1+1 = 4.
                extraColumns = (table.TypedDimensionHeaderIds.Count * numberOfErrorGenerationColumns) - 1 + explicitDimensionsOnY;
            }

            return extraColumns;
        }

        /// <summary>
        /// Gives null when no table has the given reference id.
        /// </summary>
        private ITableEditor GetTableToExport(string tableID)
        {
            return _tdevm.Tables.FirstOrDefault(t => t.Reference.ReferenceId == tableID);
        }

        private string GetPercentageFormat(uint numberOfSignificantDecimals)
        {
            // Negative values display in parentheses; 2 decimals give "0.00%;(0.00%)".
            if (numberOfSignificantDecimals == 0)
            {
                // Zero decimals give a plain whole percentage with no decimal point.
                return "0%;(0%)";
            }

            var zeroSet = new string('0', (int)numberOfSignificantDecimals);
            return "0." + zeroSet + "%;(" + "0." + zeroSet + "%)";
        }

        private string GetNumericFormat(uint numberOfSignificantDecimals)
        {
            // Negative values display in parentheses with thousand separators; 2 decimals give
            // "#,##0.00;(#,##0.00)".
            if (numberOfSignificantDecimals == 0)
            {
                return "#,##0;(#,##0)";
            }

            var zeroSet = new string('0', (int)numberOfSignificantDecimals);
            return "#,##0." + zeroSet + ";(" + "#,##0." + zeroSet + ")";
        }

        private string ProcessSheetName(string sheetName)
        {
            // Quotes in a sheet name are doubled, as required inside a quoted sheet reference in a
            // formula.
            return sheetName.Replace("'", "''");
        }

        /// <summary>
        /// The order here, typed domain headers, then explicit dimensions, then X columns, sets the
        /// column order of the hidden header row. It matches the order in which
        /// GenerateContentCells fills typed values and then explicit labels.
        /// </summary>
        private List<ExcelHeaderInfo> GetHeaders(ITableEditor table, List<TableExplicitDimensionInfo> explicitDimensions)
        {
            var headers = new List<ExcelHeaderInfo>();
            AddTypedDomainItemHeaders(headers, table, Settings.Default.ExcelShouldUseDimensionNames);
            AddExplicitDimensionHeaders(table, explicitDimensions, headers);
            AddXColumnHeaders(table, headers);
            return headers;
        }

        /// <summary>
        /// Each typed dimension may add a name column, then either one value column for a template
        /// with no child items or one column per leaf of its items.
        /// </summary>
        private void AddTypedDomainItemHeaders(List<ExcelHeaderInfo> headers, ITableEditor table, bool shouldUseDimensionNames)
        {
            foreach (var header in table.TypedDimensionHeaderIds)
            {
                // The display name is empty when the node found is not a typed dimension node.
                var displayName = _taxonomyService.GetTaxonomy(table.Reference.TaxonomyId).GetDimensionNodeByElementName(header) is TaxonomyData.TypedDimensionNode dimension ? dimension.DisplayLabel : string.Empty;
                var template = GetTypedDimensionItemTemplate(header, table.Reference.TaxonomyId);
                // A name column is added when dimension names are on, when no template exists, or
                // when the template has child items.
                if (shouldUseDimensionNames || template == null || template.Items.Count != 0)
                {
                    headers.Add(new ExcelHeaderInfo { HeaderDisplayName = displayName + " Display Name", Header = "Name", IsTypedDomainItemHeader = true });
                }

                if (template != null)
                {
                    var domainItem = _typedDomainItemFactory.Clone(template);
                    var type = _validationService.GetTagDataType(domainItem.TypeDefinition);
                    if (domainItem.Items.Count == 0)
                    {
                        // A leaf-less template is a single value column named after the element,
                        // its type and the column code if any.
                        var valueName = string.Format("{0} ({1})", domainItem.ElementName, type) + GetColumnCode(template, table);
                        headers.Add(new ExcelHeaderInfo { HeaderDisplayName = displayName + " Identifier for " + valueName, Header = valueName, DataType = type, Type = domainItem.TypeDefinition.TypeName, IsTypedDomainItemHeader = true });
                    }

                    // Nested leaf items follow as their own columns, named by path from the
                    // template's element.
                    headers.AddRange(GetHeaders(domainItem.Items, domainItem.ElementName));
                }
            }
        }

        /// <summary>
        /// Each explicit Y dimension becomes a multiple choice column whose possible values are its
        /// member labels. The constraint name stands in for the caption when the dimension has no
        /// display label.
        /// </summary>
        private void AddExplicitDimensionHeaders(ITableEditor table, List<TableExplicitDimensionInfo> explicitDimensions, List<ExcelHeaderInfo> headers)
        {
            foreach (var explicitDimension in explicitDimensions)
            {
                var displayName = _taxonomyService.GetTaxonomy(table.Reference.TaxonomyId).GetDimensionNodeByElementName(explicitDimension.Constraint) is TaxonomyData.DimensionNode dimension ? dimension.DisplayLabel : string.Empty;
                var headerInfo = new ExcelHeaderInfo
                {
                    Header = explicitDimension.Constraint,
                    HeaderDisplayName = string.IsNullOrEmpty(displayName) ? explicitDimension.Constraint : displayName,
                    DataType = DataType.MultipleChoice,
                    IsTypedDomainItemHeader = true
                };
                foreach (var value in explicitDimension.ExplicitPossibleValues)
                {
                    headerInfo.PossibleCellValues.Add(value.Label);
                }

                headers.Add(headerInfo);
            }
        }

        /// <summary>
        /// Adds one header per content column right of ColumnOffset. Columns without a labelled
        /// cell get no header, so later headers shift left.
        /// </summary>
        private void AddXColumnHeaders(ITableEditor table, List<ExcelHeaderInfo> headers)
        {
            var columnsForX = table.Definition.Columns - table.Definition.ColumnOffset;
            for (var i = 0; i < columnsForX; i++)
            {
                // Takes the lowest labelled header cell in the column, so the most specific label
                // names it.
                var tableCell = table.Definition.CellData.OrderByDescending(cell => cell.Y).ToList().FirstOrDefault(cell => cell.X == (i + table.Definition.ColumnOffset) && cell.Labels.Count > 0);
                if (tableCell != null)
                {
                    var headerName = tableCell.Labels.Count > 0 ? tableCell.Labels.First() : string.Format("Column {0}", i + 1);
                    var headerType = tableCell.DataType.ToString();
                    // A labelled cell "Amount" of Numeric type gives the header "Amount
                    // (Numeric)".
                    var headerInfo = new ExcelHeaderInfo { Header = headerName + " (" + headerType + ")", DataType = tableCell.DataType, Type = tableCell.TypeName };
                    if (tableCell.DataType == DataType.MultipleChoice || tableCell.DataType == DataType.SingleChoiceDimensions)
                    {
                        // Choice columns carry their enumeration labels. The document's DPM flag
                        // is passed to the lookup here, while other lookups pass true.
                        headerInfo.PossibleCellValues = _validationService.GetEnumerationMembers(tableCell.TypeName, table.Reference.TaxonomyId, tableCell.ElementName, _currentDocumentService.CurrentDocument.IsDPMDocument).Select(en => en.Label).ToList();
                    }

                    headers.Add(headerInfo);
                }
            }
        }

        private string GetColumnCode(ITypedDomainItem domItem, ITableEditor table)
        {
            var value = CellCodeStringHelper.GetColumnCodeForTypedDomainItem(domItem, table.Definition);
            // A non-empty code goes on its own line after the value name; an empty code adds
            // nothing.
            return string.IsNullOrEmpty(value) ? string.Empty : Environment.NewLine + value;
        }

        /// <summary>
        /// Walks the item tree depth first, adding a header for each leaf. Items with children add
        /// no column but give their name to the path.
        /// </summary>
        private IEnumerable<ExcelHeaderInfo> GetHeaders(IEnumerable<ITypedDomainItem> items, string parent)
        {
            var headers = new List<ExcelHeaderInfo>();
            foreach (var item in items)
            {
                var type = _validationService.GetTagDataType(item.TypeDefinition);
                var name = parent + "/" + item.ElementName;
                // Only leaf items become columns; nested items are named by their parent path
                // joined with slashes.
                if (item.Items.Count <= 0)
                {
                    headers.Add(new ExcelHeaderInfo { Header = name, Type = item.TypeDefinition.TypeName, DataType = type });
                }

                headers.AddRange(GetHeaders(item.Items, name));
            }

            return headers;
        }

        /// <summary>
        /// Gives null when the taxonomy is not found. Otherwise the lookup goes to the taxonomy
        /// service with the matching typed dimension node.
        /// </summary>
        private ITypedDomainItem GetTypedDimensionItemTemplate(string typedDimensionHeaderId, string taxonomyID)
        {
            var taxonomy = _taxonomyService.GetTaxonomy(taxonomyID);
            if (taxonomy == null)
            {
                return null;
            }

            // If no typed dimension matches, null is passed on to the taxonomy service.
            var dimension = taxonomy.TypedDimensions.FirstOrDefault(node => node.Name == typedDimensionHeaderId);
            return _taxonomyService.GetTypedDomainDefinition(taxonomy.UniqueId, dimension);
        }

        /// <summary>
        /// Builds a list validation that takes its entries from the formula, shows an in-cell
        /// drop-down and an error box for other entries. It has no input prompt and does not ignore
        /// blank cells.
        /// </summary>
        private TDataValidationInfo GetDataValidationInfo(string firstFormulaValue)
        {
            return new TDataValidationInfo
            {
                ValidationType = TDataValidationDataType.List,
                IgnoreEmptyCells = false,
                InCellDropDown = true,
                ExplicitList = true,
                FirstFormula = firstFormulaValue,
                ShowInputBox = false,
                ShowErrorBox = true,
                ImeMode = TDataValidationImeMode.Disabled
            };
        }

        /// <summary>
        /// Selects the sheet by name before protecting it, so protection applies to that sheet
        /// whatever sheet was active before. SelectLockedCells is set only for password-protected
        /// reports, while unlocked cells stay selectable.
        /// </summary>
        private void ProtectSheet(XlsFile file, string sheetName, bool passwordProtected, bool isReport, string password)
        {
            file.ActiveSheetByName = sheetName;
            var protectionOptions = new TSheetProtectionOptions
            {
                CellFormatting = false,
                ColumnFormatting = true,
                DeleteColumns = false,
                DeleteRows = false,
                EditAutoFilters = false,
                EditPivotTables = false,
                InsertColumns = false,
                InsertHyperlinks = false,
                InsertRows = false,
                RowFormatting = true,
                SortCellRange = false,
                Contents = true,
                Objects = true,
                Scenarios = true,
                SelectLockedCells = passwordProtected && isReport,
                SelectUnlockedCells = true
            };

            // A password is applied only for protected reports with a non-empty password;
            // otherwise protection has no password.
            if (passwordProtected && !string.IsNullOrEmpty(password))
            {
                file.Protection.SetSheetProtection(password, protectionOptions);
            }
            else
            {
                file.Protection.SetSheetProtection(string.Empty, protectionOptions);
            }
        }

        /// <summary>
        /// The resource string gets the 1-based table number and the total, in that order.
        /// </summary>
        private void UpdateBusyIndicator(int tableBeingProcessed, int totalNumberOfTablesToExport)
        {
            _avm.BusyMessage = string.Format(Resources.ExportDPMTablesToExcelExportingBusyMessage, tableBeingProcessed, totalNumberOfTablesToExport);
        }

        /// <summary>
        /// The table name goes in cell B2 as bold HTML, above the short name that AddSheetName may
        /// write in B3.
        /// </summary>
        private static void AddTitle(XlsFile file, string tableName)
        {
            var html = "<b><font size='3'>" + tableName + "</font></b>";
            file.SetCellFromHtml(2, 2, html);
        }

        /// <summary>
        /// Reads the current visible format of the top-left cell and turns on wrapping. It sets
        /// Locked and the fill, borders and alignment for the cell type, then applies one format to
        /// the whole rectangle up to the merge corner.
        /// </summary>
        private void ApplyStyle(XlsFile file, int rowIndex, int colIndex, int mergeRowIndex, int mergeColumnIndex, CellTypeEnum cellType, CellBorders cellborders, DataType dataType, TVFlxAlignment vAlign, THFlxAlignment hAlign, DpmTablesToExcelExportOptions options)
        {
            var cellFormat = file.GetCellVisibleFormatDef(rowIndex, colIndex);
            cellFormat.WrapText = true;
            
            // The flag decides the Locked state: in reports every cell is locked only when
            // protection is on; in templates headers and grey cells are locked while content stays
            // editable.
            bool isEditable = false;
            if (options.IsReport)
            {
                if (options.IsProtected)
                {
                    isEditable = true;
                }
            }
            else
            {
                if (cellType == CellTypeEnum.RowHeaderCell ||
                cellType == CellTypeEnum.ColumnHeaderCell ||
                cellType == CellTypeEnum.GreyCell ||
                cellType == CellTypeEnum.VariableRowTypedDomainInfoHeaderCell)
                {
                    isEditable = true;
                }
            }
            cellFormat.Locked = isEditable;

            switch (cellType)
            {
                case CellTypeEnum.RowHeaderCell:
                    cellFormat.VAlignment = vAlign;
                    cellFormat.HAlignment = hAlign;
                    SetBorders(cellFormat.Borders, cellborders);
                    cellFormat.FillPattern.Pattern = TFlxPatternStyle.Solid;
                    cellFormat.FillPattern.FgColor = ExcelCellForegroundColors.RowHeader;
                    break;

                case CellTypeEnum.ColumnHeaderCell:
                    cellFormat.VAlignment = vAlign;
                    cellFormat.HAlignment = hAlign;
                    SetBorders(cellFormat.Borders, cellborders);
                    cellFormat.FillPattern.Pattern = TFlxPatternStyle.Solid;
                    cellFormat.FillPattern.FgColor = ExcelCellForegroundColors.ColumnHeader;
                    break;

                case CellTypeEnum.VariableRowTypedDomainInfoHeaderCell:
                    cellFormat.VAlignment = vAlign;
                    cellFormat.HAlignment = hAlign;
                    SetBorders(cellFormat.Borders, cellborders);
                    cellFormat.FillPattern.Pattern = TFlxPatternStyle.Solid;
                    cellFormat.FillPattern.FgColor = ExcelCellForegroundColors.VariableRowTableTypedDomainHeader;
                    break;

                case CellTypeEnum.ContentCell:
                    // Content cells ignore the given horizontal alignment: numeric and date cells
                    // go right and all others go left.
                    var horizontalAlignment = dataType == DataType.Numeric || dataType == DataType.Date ? THFlxAlignment.right : THFlxAlignment.left;
                    cellFormat.VAlignment = vAlign;
                    cellFormat.HAlignment = horizontalAlignment;

                    SetBorders(cellFormat.Borders, cellborders);

                    cellFormat.FillPattern.Pattern = TFlxPatternStyle.Solid;
                    cellFormat.FillPattern.FgColor = ExcelCellForegroundColors.Content;
                    break;

                // Grey cells keep their existing alignment. Only their borders and the blocked
                // fill change.
                case CellTypeEnum.GreyCell:
                    SetBorders(cellFormat.Borders, cellborders);

                    cellFormat.FillPattern.Pattern = TFlxPatternStyle.Solid;
                    cellFormat.FillPattern.FgColor = ExcelCellForegroundColors.Blocked;
                    break;
            }

            file.SetCellFormat(rowIndex, colIndex, mergeRowIndex, mergeColumnIndex, file.AddFormat(cellFormat));
        }

        private void SetBorders(TFlxBorders borders, CellBorders cellborders)
        {
            // Borders use palette index 52 with a thin line; flags not set clear any existing
            // border.
            var tFlxOneBorder = new TFlxOneBorder { Color = TExcelColor.FromIndex(52), Style = TFlxBorderStyle.Thin };
            var tFlxOneBorderNone = new TFlxOneBorder { Style = TFlxBorderStyle.None };
            borders.Left = cellborders.HasFlag(CellBorders.Left) ? tFlxOneBorder : tFlxOneBorderNone;
            borders.Right = cellborders.HasFlag(CellBorders.Right) ? tFlxOneBorder : tFlxOneBorderNone;
            borders.Top = cellborders.HasFlag(CellBorders.Top) ? tFlxOneBorder : tFlxOneBorderNone;
            borders.Bottom = cellborders.HasFlag(CellBorders.Bottom) ? tFlxOneBorder : tFlxOneBorderNone;
        }

        private List<string> GetAllLabelsOfACell(ITableCellData tableCell)
        {
            // A null cell yields an empty list, so callers that take First would throw on it.
            return tableCell?.Labels.ToList() ?? new List<string>();
        }

        /// <summary>
        /// These are the cell categories ApplyStyle tells apart. Each picks its own fill colour,
        /// and in templates all but ContentCell are locked.
        /// </summary>
        private enum CellTypeEnum
        {
            RowHeaderCell,
            ColumnHeaderCell,
            ContentCell,
            GreyCell,
            VariableRowTypedDomainInfoHeaderCell
        }
    }
}
