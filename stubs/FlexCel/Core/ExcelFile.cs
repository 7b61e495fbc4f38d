// Stands in for FlexCel's ExcelFile (FlexCel.Core): a workbook that is read and written cell by
// cell on its active sheet, with sheets, rows, columns, formats and names counted from 1 (formats
// from 0). The workbook itself is NPOI's: XSSF for .xlsx, HSSF for .xls; a new file is .xlsx.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using FlexCel.XlsAdapter;
using NPOI.HSSF.UserModel;
using NPOI.OpenXmlFormats.Spreadsheet;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.Model;
using NPOI.XSSF.UserModel;
using NPOI.XSSF.UserModel.Extensions;

namespace FlexCel.Core
{
    public abstract class ExcelFile
    {
        private const int MaxColumnWidth = 255 * 256;

        /// <summary>The tallest row a spreadsheet allows, 409.5 points, in twentieths of a point.</summary>
        private const int MaxRowHeight = 8190;

        private static readonly Regex HtmlToken = new Regex(@"<(/?)(\w+)([^>]*)>|[^<]+");
        private static readonly Regex HtmlAttribute = new Regex(@"(\w+)\s*=\s*['""]?([^'"" >]+)");

        /// <summary>Points of the HTML font sizes 1 to 7.</summary>
        private static readonly int[] HtmlFontSizes = { 8, 10, 12, 14, 18, 24, 36 };

        private static readonly HashSet<string> BuiltInNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Consolidate_Area", "Auto_Open", "Auto_Close", "Extract", "Database", "Criteria", "Print_Area", "Print_Titles",
            "Recorder", "Data_Form", "Auto_Activate", "Auto_Deactivate", "Sheet_Title", "_FilterDatabase"
        };

        // NPOI keeps the named cell styles of an .xlsx stylesheet internal, so they are reached
        // through its internal methods.
        private static readonly MethodInfo Stylesheet = typeof(StylesTable).GetMethod("GetCTStylesheet", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly MethodInfo PutCellStyleXf = typeof(StylesTable).GetMethod("PutCellStyleXf", BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly Dictionary<string, int> _formats = new Dictionary<string, int>();
        private readonly Dictionary<string, IFont> _fonts = new Dictionary<string, IFont>();
        private IWorkbook _workbook;
        private int _activeSheet;

        protected ExcelFile()
        {
            Protection = new TProtection(this);
        }

        public TProtection Protection { get; }

        /// <summary>When false, Save refuses to replace a file that exists.</summary>
        public bool AllowOverwritingFiles { get; set; }

        /// <summary>The file last opened or saved; empty for a new file or one read from a stream.</summary>
        public string ActiveFileName { get; private set; } = string.Empty;

        public int SheetCount => _workbook?.NumberOfSheets ?? 0;

        /// <summary>The sheet that cell reads and writes go to; it is also the sheet a saved file opens on.</summary>
        public int ActiveSheet
        {
            get => _activeSheet;
            set
            {
                _workbook.SetActiveSheet(value - 1);
                _activeSheet = value;
            }
        }

        public string ActiveSheetByName
        {
            get => SheetName;
            set => ActiveSheet = GetSheetIndex(value);
        }

        public string SheetName
        {
            get => _workbook.GetSheetName(_activeSheet - 1);
            set => _workbook.SetSheetName(_activeSheet - 1, value);
        }

        public TXlsSheetVisible SheetVisible
        {
            set => _workbook.SetSheetHidden(_activeSheet - 1, (SheetState)value);
        }

        public TExcelColor SheetTabColor
        {
            set
            {
                if (Sheet is XSSFSheet sheet)
                {
                    sheet.TabColor = value.ToXssf();
                }
                else
                {
                    Sheet.TabColorIndex = value.ToPaletteIndex((HSSFWorkbook)_workbook);
                }
            }
        }

        public bool ShowGridLines
        {
            get => Sheet.DisplayGridlines;
            set => Sheet.DisplayGridlines = value;
        }

        public bool OptionsDates1904 => _workbook is XSSFWorkbook xlsx ? xlsx.IsDate1904() : ((HSSFWorkbook)_workbook).InternalWorkbook.IsUsing1904DateWindowing;

        /// <summary>The last used row of the active sheet.</summary>
        public int RowCount => Sheet.PhysicalNumberOfRows == 0 ? 0 : Sheet.LastRowNum + 1;

        /// <summary>The last used column of the active sheet.</summary>
        public int ColCount => Rows(Sheet).Select(r => (int)r.LastCellNum).DefaultIfEmpty(0).Max();

        public int FormatCount => _workbook.NumCellStyles;

        public int NamedRangeCount => _workbook.NumberOfNames;

        private ISheet Sheet => _workbook.GetSheetAt(_activeSheet - 1);

        public void NewFile(int sheetCount)
        {
            Load(new XSSFWorkbook());
            for (var i = 1; i <= sheetCount; i++)
            {
                _workbook.CreateSheet("Sheet" + i);
            }

            ActiveSheet = 1;
            ActiveFileName = string.Empty;
        }

        public void Open(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                Open(stream, TFileFormats.Xlsx);
            }

            ActiveFileName = fileName;
        }

        /// <summary>Reads the stream from its start; the file format is found from the content.</summary>
        public void Open(Stream stream, TFileFormats fileFormat)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }

            Load(WorkbookFactory.Create(stream, Protection.OpenPassword, false));
            ActiveFileName = string.Empty;
        }

        /// <summary>Saves as .xls when the name ends so, otherwise as .xlsx.</summary>
        public void Save(string fileName)
        {
            if (File.Exists(fileName) && !AllowOverwritingFiles)
            {
                throw new FlexCelXlsAdapterException($"The file \"{fileName}\" already exists.");
            }

            var fileFormat = string.Equals(Path.GetExtension(fileName), ".xls", StringComparison.OrdinalIgnoreCase) ? TFileFormats.Xls : TFileFormats.Xlsx;
            CheckCanSave(fileFormat);
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                Save(stream, fileFormat);
            }

            ActiveFileName = fileName;
        }

        /// <summary>
        /// Writes the workbook in the format it is kept in, which must be the one asked for, and
        /// leaves the stream open. Formulas are marked to be calculated again when the file is opened.
        /// </summary>
        public void Save(Stream stream, TFileFormats fileFormat)
        {
            CheckCanSave(fileFormat);
            if (_workbook is XSSFWorkbook xlsx)
            {
                xlsx.SetForceFormulaRecalculation(true);
            }
            else
            {
                ((HSSFWorkbook)_workbook).ForceFormulaRecalculation = true;
            }

            _workbook.Write(stream, true);
        }

        public string GetSheetName(int sheetIndex) => _workbook.GetSheetName(sheetIndex - 1);

        /// <summary>The 1-based index of a sheet; a missing sheet throws, or gives -1 when throwIfNotFound is false.</summary>
        public int GetSheetIndex(string sheetName, bool throwIfNotFound = true)
        {
            var index = _workbook.GetSheetIndex(sheetName);
            if (index < 0 && throwIfNotFound)
            {
                throw new FlexCelXlsAdapterException($"There is no sheet \"{sheetName}\".");
            }

            return index < 0 ? -1 : index + 1;
        }

        /// <summary>Inserts count sheets before insertBefore: copies of sheet copyFrom, or empty ones when it is 0.</summary>
        public void InsertAndCopySheets(int copyFrom, int insertBefore, int count)
        {
            for (var i = 0; i < count; i++)
            {
                var sheet = copyFrom > 0 ? _workbook.CloneSheet(copyFrom - 1) : _workbook.CreateSheet(NewSheetName());
                _workbook.SetSheetOrder(sheet.SheetName, insertBefore - 1 + i);
            }
        }

        public bool IsEmptyRow(int row) => (Sheet.GetRow(row - 1)?.PhysicalNumberOfCells ?? 0) == 0;

        /// <summary>
        /// The value of a cell: null when empty, a string, a double (dates too), a bool, a
        /// TFlxFormulaErrorValue, or a TFormula holding its text and last result.
        /// </summary>
        public object GetCellValue(int row, int col)
        {
            var xf = -1;
            return GetCellValue(_activeSheet, row, col, ref xf);
        }

        /// <summary>As GetCellValue; xf gets the cell's format, and stays as it was when there is no cell.</summary>
        public object GetCellValue(int sheet, int row, int col, ref int xf)
        {
            var cell = FindCell(_workbook.GetSheetAt(sheet - 1), row, col);
            if (cell == null)
            {
                return null;
            }

            xf = cell.CellStyle.Index;
            return ValueOf(cell);
        }

        /// <summary>
        /// Writes a value: a TFormula as a formula, text as text, numbers as numbers, null as an
        /// empty cell; anything else as its text.
        /// </summary>
        public void SetCellValue(int row, int col, object value) => Put(Cell(row, col), value);

        /// <summary>As SetCellValue, and gives the cell format xf (-1 keeps its format).</summary>
        public void SetCellValue(int row, int col, object value, int xf)
        {
            var cell = Cell(row, col);
            Put(cell, value);
            if (xf >= 0)
            {
                cell.CellStyle = _workbook.GetCellStyleAt(xf);
            }
        }

        /// <summary>Writes text marked up with b, u and font (size 1 to 7, color) tags, as rich text.</summary>
        public void SetCellFromHtml(int row, int col, string html)
        {
            var cell = Cell(row, col);
            var cellFont = cell.CellStyle.GetFont(_workbook);
            var plain = FontOf(cellFont);
            var font = plain;
            var outer = new Stack<TFlxFont>();
            var text = new StringBuilder();
            var runs = new List<(int Start, int End, TFlxFont Font)>();
            foreach (Match token in HtmlToken.Matches(html))
            {
                if (!token.Groups[2].Success)
                {
                    var start = text.Length;
                    text.Append(WebUtility.HtmlDecode(token.Value));
                    runs.Add((start, text.Length, font));
                }
                else if (token.Groups[1].Value == "/")
                {
                    font = outer.Count > 0 ? outer.Pop() : plain;
                }
                else
                {
                    outer.Push(font);
                    font = HtmlFont(font, token.Groups[2].Value, token.Groups[3].Value);
                }
            }

            var rich = _workbook.GetCreationHelper().CreateRichTextString(text.ToString());
            foreach (var run in runs.Where(r => r.End > r.Start && r.Font.Key != plain.Key))
            {
                rich.ApplyFont(run.Start, run.End, FontFor(cellFont, run.Font));
            }

            cell.SetCellValue(rich);
        }

        /// <summary>The format of a cell; a cell that does not exist shows its row's or column's format.</summary>
        public int GetCellFormat(int row, int col) => VisibleStyle(Sheet, row, col).Index;

        public TFlxFormat GetCellVisibleFormatDef(int row, int col) => FormatOf(VisibleStyle(Sheet, row, col));

        public TFlxFormat GetCellVisibleFormatDef(int sheet, int row, int col) => FormatOf(VisibleStyle(_workbook.GetSheetAt(sheet - 1), row, col));

        public TFlxFormat GetFormat(int xf) => FormatOf(_workbook.GetCellStyleAt(xf));

        /// <summary>The index of a cell format that looks as given, made when the workbook has none yet.</summary>
        public int AddFormat(TFlxFormat format)
        {
            var key = format.BaseXF + "|" + format.Key;
            if (_formats.TryGetValue(key, out var found))
            {
                return found;
            }

            var baseStyle = _workbook.GetCellStyleAt(Math.Max(format.BaseXF, 0));
            var original = FormatOf(baseStyle);
            if (original.Key == format.Key)
            {
                return _formats[key] = baseStyle.Index;
            }

            var style = _workbook.CreateCellStyle();
            style.CloneStyleFrom(baseStyle);
            Apply(style, original, format);
            return _formats[key] = style.Index;
        }

        public void SetCellFormat(int row, int col, int xf) => Cell(row, col).CellStyle = _workbook.GetCellStyleAt(xf);

        public void SetCellFormat(int row1, int col1, int row2, int col2, int xf)
        {
            for (var row = row1; row <= row2; row++)
            {
                for (var col = col1; col <= col2; col++)
                {
                    SetCellFormat(row, col, xf);
                }
            }
        }

        public string GetBuiltInStyleName(TBuiltInStyle style, int level) => style.ToString();

        /// <summary>
        /// The format of a named cell style, as a spreadsheet defines its built-in "Normal",
        /// "Calculation" and "Hyperlink" styles. A format added from it derives from that style.
        /// </summary>
        public TFlxFormat GetStyle(string name, bool convertToCellStyle)
        {
            var format = GetFormat(0);
            format.ParentStyle = name;
            switch (name)
            {
                case "Normal":
                    break;
                case nameof(TBuiltInStyle.Calculation):
                    format.Font.Style = TFlxFontStyles.Bold;
                    format.Font.Color = TExcelColor.FromArgb(250, 125, 0);
                    format.FillPattern = new TFlxFillPattern { Pattern = TFlxPatternStyle.Solid, FgColor = TExcelColor.FromArgb(242, 242, 242) };
                    var border = new TFlxOneBorder { Style = TFlxBorderStyle.Thin, Color = TExcelColor.FromArgb(127, 127, 127) };
                    format.Borders = new TFlxBorders { Left = border, Right = border, Top = border, Bottom = border };
                    break;
                case nameof(TBuiltInStyle.Hyperlink):
                    format.Font.Color = TExcelColor.FromArgb(5, 99, 193);
                    format.Font.Underline = true;
                    break;
                default:
                    throw new FlexCelXlsAdapterException($"There is no cell style \"{name}\".");
            }

            return format;
        }

        /// <summary>Width in 1/256ths of a character.</summary>
        public void SetColWidth(int col, int width) => Sheet.SetColumnWidth(col - 1, Math.Min(width, MaxColumnWidth));

        /// <summary>Sets a column as wide as its longest shown value, times adjustment.</summary>
        public void AutofitCol(int col, bool ignoreStrings, double adjustment)
        {
            var formatter = new DataFormatter();
            var widest = Rows(Sheet)
                .Select(r => r.GetCell(col - 1))
                .Where(c => c != null && !(ignoreStrings && c.CellType == CellType.String))
                .Select(c => formatter.FormatCellValue(c).Length)
                .DefaultIfEmpty(0)
                .Max();
            Sheet.SetColumnWidth(col - 1, (int)Math.Min(MaxColumnWidth, (widest + 1) * 256 * adjustment));
        }

        public void SetColHidden(int col, bool hidden) => Sheet.SetColumnHidden(col - 1, hidden);

        /// <summary>Height in twentieths of a point.</summary>
        public void SetRowHeight(int row, int height) => Row(row).Height = (short)Math.Min(height, MaxRowHeight);

        public void SetRowHidden(int row, bool hidden) => Row(row).ZeroHeight = hidden;

        /// <summary>Merges a block of cells; a block of one cell is left as it is.</summary>
        public void MergeCells(int row1, int col1, int row2, int col2)
        {
            if (row1 != row2 || col1 != col2)
            {
                Sheet.AddMergedRegion(new CellRangeAddress(row1 - 1, row2 - 1, col1 - 1, col2 - 1));
            }
        }

        /// <summary>
        /// Moves the cells of a range so its top-left cell goes to (newRow, newCol), overwriting what
        /// is there. Names that point inside the range move with it.
        /// </summary>
        public void MoveRange(TXlsCellRange range, int newRow, int newCol)
        {
            int rowOffset = newRow - range.Top, colOffset = newCol - range.Left;
            MoveCells(range, rowOffset, colOffset);
            foreach (var name in _workbook.GetAllNames())
            {
                var area = AreaOf(name.RefersToFormula);
                if (area == null || area.FirstCell.SheetName != SheetName || area.FirstCell.Row < range.Top - 1 || area.LastCell.Row > range.Bottom - 1 ||
                    area.FirstCell.Col < range.Left - 1 || area.LastCell.Col > range.Right - 1)
                {
                    continue;
                }

                name.RefersToFormula = new CellRangeAddress(area.FirstCell.Row + rowOffset, area.LastCell.Row + rowOffset,
                    area.FirstCell.Col + colOffset, area.LastCell.Col + colOffset).FormatAsString(SheetName, true);
            }
        }

        /// <summary>With NoneRight, removes the range's whole columns and moves the columns after them left.</summary>
        public void DeleteRange(TXlsCellRange range, TFlxInsertMode insertMode)
        {
            int rowCount = RowCount, colCount = ColCount, width = range.Right - range.Left + 1;
            foreach (var row in Rows(Sheet))
            {
                for (var col = range.Left; col <= range.Right; col++)
                {
                    var cell = row.GetCell(col - 1);
                    if (cell != null)
                    {
                        row.RemoveCell(cell);
                    }
                }
            }

            if (colCount > range.Right)
            {
                MoveCells(new TXlsCellRange(1, range.Right + 1, rowCount, colCount), 0, -width);
            }
        }

        public void AddHyperLink(TXlsCellRange range, THyperLink link)
        {
            for (var row = range.Top; row <= range.Bottom; row++)
            {
                for (var col = range.Left; col <= range.Right; col++)
                {
                    var hyperlink = _workbook.GetCreationHelper().CreateHyperlink(HyperlinkType.Document);
                    hyperlink.Address = link.TextMark;
                    if (link.Description != null)
                    {
                        hyperlink.Label = link.Description;
                    }

                    if (hyperlink is XSSFHyperlink xlsxLink)
                    {
                        xlsxLink.Tooltip = link.Hint;
                    }

                    Cell(row, col).Hyperlink = hyperlink;
                }
            }
        }

        /// <summary>Adds a drop-down list to the cells of a range.</summary>
        public void AddDataValidation(TXlsCellRange range, TDataValidationInfo info)
        {
            var helper = Sheet.GetDataValidationHelper();
            var constraint = helper.CreateFormulaListConstraint(WithoutEquals(info.FirstFormula));
            var validation = helper.CreateValidation(constraint, new CellRangeAddressList(range.Top - 1, range.Bottom - 1, range.Left - 1, range.Right - 1));
            validation.EmptyCellAllowed = info.IgnoreEmptyCells;
            // An .xlsx file stores this flag the other way round, and NPOI writes it as given.
            validation.SuppressDropDownArrow = Sheet is XSSFSheet ? info.InCellDropDown : !info.InCellDropDown;
            validation.ShowErrorBox = info.ShowErrorBox;
            validation.ShowPromptBox = info.ShowInputBox;
            Sheet.AddValidationData(validation);
        }

        /// <summary>
        /// A comment box for text, about aspectRatio times as wide as tall and scale times the
        /// text's area, plus margin pixels each way; its top-left corner stays where anchor puts it
        /// (keepTopLeft is taken as true).
        /// </summary>
        public TClientAnchor AutofitComment(TRichString text, double aspectRatio, bool keepTopLeft, double scale, double margin, TClientAnchor anchor)
        {
            // About 7 by 15 pixels a character; a column is 64 pixels wide and a row 20 tall.
            var area = Math.Max(1, text.Value.Length) * 7 * 15 * scale * scale;
            var width = Math.Sqrt(area * aspectRatio) + margin;
            var height = width / aspectRatio + margin;
            return new TClientAnchor(anchor.Row1, anchor.Col1, anchor.Row1 + (int)Math.Ceiling(height / 20), anchor.Col1 + (int)Math.Ceiling(width / 64));
        }

        /// <summary>Puts a comment on a cell in place of any it had. The box's alternative text is not written.</summary>
        public void SetComment(int row, int col, TRichString text, string author, TCommentProperties properties)
        {
            var cell = Cell(row, col);
            cell.RemoveCellComment();
            var helper = _workbook.GetCreationHelper();
            var anchor = helper.CreateClientAnchor();
            // The box is anchored at the cell itself, so that it never lands on a neighbour's comment.
            anchor.Row1 = row - 1;
            anchor.Col1 = col - 1;
            anchor.Row2 = row - 1 + properties.Anchor.Row2 - properties.Anchor.Row1;
            anchor.Col2 = col - 1 + properties.Anchor.Col2 - properties.Anchor.Col1;
            var comment = (Sheet.DrawingPatriarch ?? Sheet.CreateDrawingPatriarch()).CreateCellComment(anchor);
            comment.String = helper.CreateRichTextString(text.Value);
            comment.Author = author;
            cell.CellComment = comment;
        }

        /// <summary>An empty text removes the cell's comment.</summary>
        public void SetComment(int row, int col, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                FindCell(Sheet, row, col)?.RemoveCellComment();
            }
            else
            {
                SetComment(row, col, new TRichString(text), string.Empty, TCommentProperties.CreateStandard(row, col, this));
            }
        }

        public TXlsNamedRange GetNamedRange(int index) => NamedRangeOf(_workbook.GetNameAt(index - 1));

        /// <summary>The name that belongs to sheet nameSheetIndex (0 for the workbook), or null.</summary>
        public TXlsNamedRange GetNamedRange(string name, int nameSheetIndex) =>
            _workbook.GetNames(name).Where(n => n.SheetIndex + 1 == nameSheetIndex).Select(NamedRangeOf).FirstOrDefault();

        /// <summary>Adds a name, or points the name of the same scope at RangeFormula. Hidden is not written.</summary>
        public void SetNamedRange(TXlsNamedRange range)
        {
            var scope = range.NameSheetIndex - 1;
            var name = _workbook.GetNames(range.Name).FirstOrDefault(n => n.SheetIndex == scope);
            if (name == null)
            {
                name = _workbook.CreateName();
                if (scope >= 0)
                {
                    name.SheetIndex = scope;
                }

                name.NameName = range.Name;
            }

            name.RefersToFormula = WithoutEquals(range.RangeFormula);
        }

        internal void ProtectActiveSheet(string password, TSheetProtectionOptions options)
        {
            if (!(Sheet is XSSFSheet sheet))
            {
                Sheet.ProtectSheet(password ?? string.Empty);
                return;
            }

            if (!string.IsNullOrEmpty(password))
            {
                sheet.ProtectSheet(password);
            }

            if (options.Contents)
            {
                sheet.EnableLocking();
            }
            else
            {
                sheet.DisableLocking();
            }

            // Each Lock call forbids what the options leave out.
            sheet.LockObjects(options.Objects);
            sheet.LockScenarios(options.Scenarios);
            sheet.LockFormatCells(!options.CellFormatting);
            sheet.LockFormatColumns(!options.ColumnFormatting);
            sheet.LockFormatRows(!options.RowFormatting);
            sheet.LockInsertColumns(!options.InsertColumns);
            sheet.LockInsertRows(!options.InsertRows);
            sheet.LockInsertHyperlinks(!options.InsertHyperlinks);
            sheet.LockDeleteColumns(!options.DeleteColumns);
            sheet.LockDeleteRows(!options.DeleteRows);
            sheet.LockSelectLockedCells(!options.SelectLockedCells);
            sheet.LockSelectUnlockedCells(!options.SelectUnlockedCells);
            sheet.LockSort(!options.SortCellRange);
            sheet.LockAutoFilter(!options.EditAutoFilters);
            sheet.LockPivotTables(!options.EditPivotTables);
        }

        private void CheckCanSave(TFileFormats fileFormat)
        {
            var isXlsx = _workbook is XSSFWorkbook;
            if (isXlsx != (fileFormat == TFileFormats.Xlsx))
            {
                throw new FlexCelXlsAdapterException($"A workbook kept as {(isXlsx ? "xlsx" : "xls")} cannot be saved as {fileFormat}.");
            }

            // NPOI writes no encrypted files, so a file is not saved without the encryption asked for.
            if (!string.IsNullOrEmpty(Protection.OpenPassword))
            {
                throw new FlexCelXlsAdapterException("A file with an open password cannot be saved.");
            }
        }

        private static IEnumerable<IRow> Rows(ISheet sheet)
        {
            for (var row = sheet.FirstRowNum; row <= sheet.LastRowNum; row++)
            {
                var found = sheet.GetRow(row);
                if (found != null)
                {
                    yield return found;
                }
            }
        }

        private static ICell FindCell(ISheet sheet, int row, int col) => sheet.GetRow(row - 1)?.GetCell(col - 1);

        private static object ValueOf(ICell cell)
        {
            object Value(CellType type)
            {
                switch (type)
                {
                    case CellType.Numeric:
                        return cell.NumericCellValue;
                    case CellType.String:
                        return cell.StringCellValue;
                    case CellType.Boolean:
                        return cell.BooleanCellValue;
                    case CellType.Error:
                        return (TFlxFormulaErrorValue)cell.ErrorCellValue;
                    default:
                        return null;
                }
            }

            return cell.CellType == CellType.Formula ? new TFormula("=" + cell.CellFormula, Value(cell.CachedFormulaResultType)) : Value(cell.CellType);
        }

        private static void Put(ICell cell, object value)
        {
            switch (value)
            {
                case null:
                    cell.SetBlank();
                    break;
                case TFormula formula:
                    cell.SetCellFormula(WithoutEquals(formula.Text));
                    break;
                case string text:
                    cell.SetCellValue(text);
                    break;
                case bool flag:
                    cell.SetCellValue(flag);
                    break;
                case DateTime date:
                    cell.SetCellValue(date);
                    break;
                case TFlxFormulaErrorValue error:
                    cell.SetCellErrorValue((byte)error);
                    break;
                case Enum _:
                    cell.SetCellValue(value.ToString());
                    break;
                case IConvertible number when Type.GetTypeCode(value.GetType()) >= TypeCode.SByte && Type.GetTypeCode(value.GetType()) <= TypeCode.Decimal:
                    cell.SetCellValue(number.ToDouble(null));
                    break;
                default:
                    cell.SetCellValue(value.ToString());
                    break;
            }
        }

        private static string WithoutEquals(string formula) => formula != null && formula.StartsWith("=") ? formula.Substring(1) : formula;

        private static AreaReference AreaOf(string formula)
        {
            try
            {
                return formula != null && AreaReference.IsContiguous(formula) ? new AreaReference(formula, SpreadsheetVersion.EXCEL2007) : null;
            }
            catch (Exception)
            {
                // The name holds a constant or a formula, not a block of cells.
                return null;
            }
        }

        private static TFlxFont HtmlFont(TFlxFont font, string tag, string attributes)
        {
            var result = font.Clone();
            switch (tag.ToLowerInvariant())
            {
                case "b":
                    result.Style |= TFlxFontStyles.Bold;
                    break;
                case "u":
                    result.Underline = true;
                    break;
                case "font":
                    foreach (Match attribute in HtmlAttribute.Matches(attributes))
                    {
                        var value = attribute.Groups[2].Value;
                        switch (attribute.Groups[1].Value.ToLowerInvariant())
                        {
                            case "size":
                                result.Size20 = HtmlFontSizes[Math.Max(1, Math.Min(7, int.Parse(value))) - 1] * 20;
                                break;
                            case "color":
                                var color = ColorTranslator.FromHtml(value);
                                result.Color = TExcelColor.FromArgb(color.R, color.G, color.B);
                                break;
                        }
                    }

                    break;
            }

            return result;
        }

        private void Load(IWorkbook workbook)
        {
            _workbook = workbook;
            _formats.Clear();
            _fonts.Clear();
            _activeSheet = workbook.NumberOfSheets > 0 ? workbook.ActiveSheetIndex + 1 : 0;
        }

        private string NewSheetName()
        {
            var number = 1;
            while (_workbook.GetSheetIndex("Sheet" + number) >= 0)
            {
                number++;
            }

            return "Sheet" + number;
        }

        private IRow Row(int row) => Sheet.GetRow(row - 1) ?? Sheet.CreateRow(row - 1);

        /// <summary>The cell, made when missing; a new cell takes the format its row or column shows.</summary>
        private ICell Cell(int row, int col)
        {
            var found = Row(row).GetCell(col - 1);
            if (found != null)
            {
                return found;
            }

            var style = VisibleStyle(Sheet, row, col);
            var cell = Row(row).CreateCell(col - 1);
            cell.CellStyle = style;
            return cell;
        }

        private ICellStyle VisibleStyle(ISheet sheet, int row, int col)
        {
            var found = sheet.GetRow(row - 1);
            return found?.GetCell(col - 1)?.CellStyle ?? (found != null && found.IsFormatted ? found.RowStyle : null) ?? sheet.GetColumnStyle(col - 1) ?? _workbook.GetCellStyleAt(0);
        }

        /// <summary>Moves the cells of a block by the offsets: values, formula text and formats; comments stay behind.</summary>
        private void MoveCells(TXlsCellRange range, int rowOffset, int colOffset)
        {
            var moved = new List<(int Row, int Col, object Value, ICellStyle Style)>();
            for (var row = range.Top; row <= range.Bottom; row++)
            {
                for (var col = range.Left; col <= range.Right; col++)
                {
                    var cell = FindCell(Sheet, row, col);
                    if (cell != null)
                    {
                        moved.Add((row, col, ValueOf(cell), cell.CellStyle));
                        cell.Row.RemoveCell(cell);
                    }
                }
            }

            foreach (var (row, col, value, style) in moved)
            {
                var cell = Cell(row + rowOffset, col + colOffset);
                Put(cell, value);
                cell.CellStyle = style;
            }
        }

        private TXlsNamedRange NamedRangeOf(IName name)
        {
            var shortName = name.NameName.StartsWith("_xlnm.") ? name.NameName.Substring(6) : name.NameName;
            var range = new TXlsNamedRange
            {
                Name = name.NameName,
                RangeFormula = "=" + name.RefersToFormula,
                NameSheetIndex = name.SheetIndex + 1,
                BuiltIn = BuiltInNames.Contains(shortName)
            };
            var area = AreaOf(name.RefersToFormula);
            if (area?.FirstCell.SheetName != null)
            {
                range.SheetIndex = _workbook.GetSheetIndex(area.FirstCell.SheetName) + 1;
                range.Top = area.FirstCell.Row + 1;
                range.Left = area.FirstCell.Col + 1;
                range.Bottom = area.LastCell.Row + 1;
                range.Right = area.LastCell.Col + 1;
            }

            return range;
        }

        private TFlxFormat FormatOf(ICellStyle style) =>
            new TFlxFormat
            {
                BaseXF = style.Index,
                Format = style.GetDataFormatString(),
                HAlignment = (THFlxAlignment)style.Alignment,
                VAlignment = (TVFlxAlignment)style.VerticalAlignment,
                WrapText = style.WrapText,
                Locked = style.IsLocked,
                FillPattern = new TFlxFillPattern
                {
                    Pattern = (TFlxPatternStyle)style.FillPattern,
                    FgColor = TExcelColor.FromNpoi(style.FillForegroundColorColor, _workbook)
                },
                Borders = new TFlxBorders
                {
                    Left = new TFlxOneBorder { Style = (TFlxBorderStyle)style.BorderLeft, Color = BorderColor(style, BorderSide.LEFT) },
                    Right = new TFlxOneBorder { Style = (TFlxBorderStyle)style.BorderRight, Color = BorderColor(style, BorderSide.RIGHT) },
                    Top = new TFlxOneBorder { Style = (TFlxBorderStyle)style.BorderTop, Color = BorderColor(style, BorderSide.TOP) },
                    Bottom = new TFlxOneBorder { Style = (TFlxBorderStyle)style.BorderBottom, Color = BorderColor(style, BorderSide.BOTTOM) }
                },
                Font = FontOf(style.GetFont(_workbook)),
                ParentStyle = ParentStyleOf(style)
            };

        private TFlxFont FontOf(IFont font) =>
            new TFlxFont
            {
                Color = font is XSSFFont xlsxFont ? TExcelColor.FromNpoi(xlsxFont.GetXSSFColor(), _workbook) : TExcelColor.FromPaletteIndex(font.Color, _workbook),
                Style = font.IsBold ? TFlxFontStyles.Bold : 0,
                Underline = font.Underline != FontUnderlineType.None,
                Size20 = (int)font.FontHeight
            };

        private TExcelColor BorderColor(ICellStyle style, BorderSide side)
        {
            if (style is XSSFCellStyle xlsxStyle)
            {
                return TExcelColor.FromNpoi(xlsxStyle.GetBorderColor(side), _workbook);
            }

            var index = side == BorderSide.LEFT ? style.LeftBorderColor : side == BorderSide.RIGHT ? style.RightBorderColor : side == BorderSide.TOP ? style.TopBorderColor : style.BottomBorderColor;
            return TExcelColor.FromPaletteIndex(index, _workbook);
        }

        /// <summary>The named style an .xlsx cell format derives from; .xls formats give null.</summary>
        private string ParentStyleOf(ICellStyle style)
        {
            if (!(style is XSSFCellStyle xlsxStyle))
            {
                return null;
            }

            var id = xlsxStyle.GetCoreXf().xfId;
            var stylesheet = (CT_Stylesheet)Stylesheet.Invoke(((XSSFWorkbook)_workbook).GetStylesSource(), null);
            var named = stylesheet.cellStyles?.cellStyle.FirstOrDefault(s => s.xfId == id);
            return named?.name ?? (id == 0 ? "Normal" : null);
        }

        /// <summary>
        /// Gives a style cloned from the one the format was read from the format's attributes;
        /// number format, colours, borders, font and parent style only where they differ, so the
        /// rest of the cloned style stays.
        /// </summary>
        private void Apply(ICellStyle style, TFlxFormat was, TFlxFormat format)
        {
            if (format.Format != was.Format)
            {
                style.DataFormat = _workbook.CreateDataFormat().GetFormat(format.Format ?? "General");
            }

            style.Alignment = (HorizontalAlignment)format.HAlignment;
            style.VerticalAlignment = (VerticalAlignment)format.VAlignment;
            style.WrapText = format.WrapText;
            style.IsLocked = format.Locked;
            style.FillPattern = (FillPattern)format.FillPattern.Pattern;
            if (format.FillPattern.FgColor != was.FillPattern.FgColor)
            {
                if (style is XSSFCellStyle xlsxStyle)
                {
                    xlsxStyle.SetFillForegroundColor(format.FillPattern.FgColor.ToXssf());
                }
                else
                {
                    style.FillForegroundColor = format.FillPattern.FgColor.ToPaletteIndex((HSSFWorkbook)_workbook);
                }
            }

            SetBorder(style, BorderSide.LEFT, was.Borders.Left, format.Borders.Left);
            SetBorder(style, BorderSide.RIGHT, was.Borders.Right, format.Borders.Right);
            SetBorder(style, BorderSide.TOP, was.Borders.Top, format.Borders.Top);
            SetBorder(style, BorderSide.BOTTOM, was.Borders.Bottom, format.Borders.Bottom);
            if (format.Font.Key != was.Font.Key)
            {
                style.SetFont(FontFor(style.GetFont(_workbook), format.Font));
            }

            if (format.ParentStyle != was.ParentStyle && format.ParentStyle != null && style is XSSFCellStyle derived)
            {
                derived.GetCoreXf().xfId = NamedStyleXf(format.ParentStyle, derived);
            }
        }

        private void SetBorder(ICellStyle style, BorderSide side, TFlxOneBorder was, TFlxOneBorder border)
        {
            if (border.Key == was.Key)
            {
                return;
            }

            var lineStyle = (BorderStyle)border.Style;
            var xlsxStyle = style as XSSFCellStyle;
            var index = xlsxStyle == null ? border.Color.ToPaletteIndex((HSSFWorkbook)_workbook) : (short)0;
            switch (side)
            {
                case BorderSide.LEFT:
                    style.BorderLeft = lineStyle;
                    if (xlsxStyle == null) style.LeftBorderColor = index;
                    break;
                case BorderSide.RIGHT:
                    style.BorderRight = lineStyle;
                    if (xlsxStyle == null) style.RightBorderColor = index;
                    break;
                case BorderSide.TOP:
                    style.BorderTop = lineStyle;
                    if (xlsxStyle == null) style.TopBorderColor = index;
                    break;
                default:
                    style.BorderBottom = lineStyle;
                    if (xlsxStyle == null) style.BottomBorderColor = index;
                    break;
            }

            xlsxStyle?.SetBorderColor(side, border.Color.ToXssf());
        }

        /// <summary>A font like baseFont with the colour, boldness, underline and height of font.</summary>
        private IFont FontFor(IFont baseFont, TFlxFont font)
        {
            var key = baseFont.Index + "|" + font.Key;
            if (_fonts.TryGetValue(key, out var found))
            {
                return found;
            }

            var created = _workbook.CreateFont();
            created.CloneStyleFrom(baseFont);
            created.IsBold = (font.Style & TFlxFontStyles.Bold) != 0;
            created.Underline = font.Underline ? FontUnderlineType.Single : FontUnderlineType.None;
            if (font.Size20 > 0)
            {
                created.FontHeight = font.Size20;
            }

            if (created is XSSFFont xlsxFont)
            {
                xlsxFont.GetCTFont().color = new List<CT_Color> { font.Color.ToCTColor() };
            }
            else
            {
                created.Color = font.Color.ToPaletteIndex((HSSFWorkbook)_workbook);
            }

            return _fonts[key] = created;
        }

        /// <summary>The cell-style record of a named style of an .xlsx workbook, added when missing.</summary>
        private uint NamedStyleXf(string name, XSSFCellStyle style)
        {
            var styles = ((XSSFWorkbook)_workbook).GetStylesSource();
            var sheet = (CT_Stylesheet)Stylesheet.Invoke(styles, null);
            if (sheet.cellStyles == null)
            {
                var normal = new CT_CellStyle { name = "Normal", xfId = 0, builtinId = 0, builtinIdSpecified = true };
                sheet.cellStyles = new CT_CellStyles { cellStyle = new List<CT_CellStyle> { normal } };
            }

            var named = sheet.cellStyles.cellStyle.FirstOrDefault(s => s.name == name);
            if (named == null)
            {
                var record = style.GetCoreXf().Copy();
                record.xfIdSpecified = false;
                named = new CT_CellStyle { name = name, xfId = (uint)((int)PutCellStyleXf.Invoke(styles, new object[] { record }) - 1) };
                if (Enum.TryParse(name, out TBuiltInStyle builtIn))
                {
                    named.builtinId = (uint)builtIn;
                    named.builtinIdSpecified = true;
                }

                sheet.cellStyles.cellStyle.Add(named);
                sheet.cellStyles.count = (uint)sheet.cellStyles.cellStyle.Count;
                sheet.cellStyles.countSpecified = true;
            }

            return named.xfId;
        }
    }
}
