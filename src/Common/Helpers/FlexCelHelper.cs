namespace Common.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Collections;
    using FlexCel.Core;
    using FlexCel.XlsAdapter;
    using SuccincT.Functional;

    using TFormula = FlexCel.Core.TFormula;

    /// <summary>
    /// Helper class for FlexCel
    /// </summary>
    public static class FlexCelHelper
    {
        /// <summary>
        /// Reads every named cell of the file once at construction and splits it into sheet-scoped
        /// and workbook-scoped collections. A HashSet drops a name already added, so each one is
        /// stored at most once.
        /// </summary>
        public class CustomNamedRangesProcessor
        {
            private readonly HashSet<CustomNamedRange> _sheetScopedNamedRangesUnsorted = new HashSet<CustomNamedRange>();
            private readonly HashSet<CustomNamedRange> _workbookScopedNamedRangesUnsorted = new HashSet<CustomNamedRange>();

            public CustomNamedRangesProcessor(XlsFile file)
            {
                if (file == null) throw new ArgumentNullException("file");
                File = file;
                // The dictionaries must exist before Process runs, because StoreRanges adds to
                // them.
                Initialise();

                Process();
            }

            public Dictionary<string, CustomNamedRangeCollection> WorkbookScopedNamedRanges { get; private set; }

            public Dictionary<string, CustomNamedRangeCollection> SheetScopedNamedRanges { get; private set; }

            public XlsFile File { get; private set; }

            /// <summary>
            /// Calling this a second time throws, because the sheet names and the "Workbook" key
            /// are already in the dictionaries and Add rejects duplicate keys.
            /// </summary>
            public void Process()
            {
                var namedRangeCount = File.NamedRangeCount;
                // FlexCel's named range indexes are 1-based, so the loop runs from 1 to
                // NamedRangeCount inclusive.
                for (var i = 1; i <= namedRangeCount; i++)
                {
                    ProcessRange(File.GetNamedRange(i));
                }

                StoreRanges();
            }

            private void Initialise()
            {
                SheetScopedNamedRanges = new Dictionary<string, CustomNamedRangeCollection>();
                WorkbookScopedNamedRanges = new Dictionary<string, CustomNamedRangeCollection>();
            }

            private void ProcessRange(TXlsNamedRange range)
            {
                if (!IsValidCustomNamedRange(range))
                {
                    return;
                }

                var customRange = CreateCustomNamedRange(File, range);
                if (IsSheetScopedRange(range))
                {
                    _sheetScopedNamedRangesUnsorted.Add(customRange);
                }
                else
                {
                    _workbookScopedNamedRangesUnsorted.Add(customRange);
                }
            }

            private static bool IsValidCustomNamedRange(TXlsNamedRange range)
            {
                // Only non-built-in names that point at exactly one cell on a real sheet, with a
                // positive row and column, are kept. Ranges spanning several cells are ignored.
                int top = range.Top;
                int right = range.Right;
                return !range.BuiltIn && range.IsOneCell && range.SheetIndex > 0 && top > 0 && right > 0;
            }

            private static bool IsSheetScopedRange(TXlsNamedRange range)
            {
                // NameSheetIndex 0 means the name belongs to the workbook, and a positive value is
                // the sheet that owns the name.
                return range.NameSheetIndex > 0;
            }

            private static CustomNamedRange CreateCustomNamedRange(XlsFile xlsFile, TXlsNamedRange range)
            {
                (string value, Type type) = GetValueWithType(xlsFile, range.SheetIndex, range.Top, range.Right);
                // Scope keeps NameSheetIndex, so workbook names carry 0, which
                // GetNamedRangesOfWorkBookScopeFromList filters on.
                return new CustomNamedRange(range.Name, range.NameSheetIndex, value, type);
            }

            private void StoreRanges()
            {
                StoreSheetScopedRangesBySheetName();
                StoreWorkbookScopedRanges();
            }

            private void StoreSheetScopedRangesBySheetName()
            {
                // Sorting before grouping keeps each sheet's names in name order, because GroupBy
                // keeps the order of its source.
                var sheetScopedRange = _sheetScopedNamedRangesUnsorted.OrderBy(n => n.Name).GroupBy(n => n.Scope);
                foreach (var rangeGroup in sheetScopedRange)
                {
                    // The key is the owning sheet's index, turned into its name here, so the
                    // dictionary is keyed by sheet name.
                    var sheetName = File.GetSheetName(rangeGroup.Key);
                    var collection = new CustomNamedRangeCollection(rangeGroup);
                    SheetScopedNamedRanges.Add(sheetName, collection);
                }
            }

            private void StoreWorkbookScopedRanges()
            {
                // The "Workbook" key is always added, even when there are no workbook names, and
                // then it holds an empty collection.
                WorkbookScopedNamedRanges.Add("Workbook", new CustomNamedRangeCollection(_workbookScopedNamedRangesUnsorted.OrderBy(range => range.Name)));
            }
        }

        /// <summary>
        /// Makes the selection of a <paramref name="file"/>'s active sheet a bit easier. If a sheet of the name given in
        ///  <paramref name="sheetName"/> exists, the active sheet of the file  will be set to it;
        /// otherwise the sheet by its index <paramref name="index"/> will be selected as the active sheet.
        /// </summary>
        /// <param name="file">
        /// The active sheet of which should be set.
        /// </param>
        /// <param name="sheetName">
        /// The sheet name.
        /// </param>
        /// <param name="index">
        /// The index of a sheet.
        /// </param>
        public static void SelectSheetByNameOrIndex(this ExcelFile file, string sheetName, int index)
        {
            // GetSheetIndex is called with false so a missing sheet returns -1 instead of
            // throwing, and the fallback index is used.
            int indexOfSheet = file.GetSheetIndex(sheetName, false);
            file.ActiveSheet = indexOfSheet != -1 ? indexOfSheet : index;
        }

        /// <summary>
        /// Replaces the invalid characters.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Sheet name with the valid characters.</returns>
        public static string ReplaceInvalidCharacters(string name)
        {
            // Square brackets become parentheses and the other characters are removed. Null or
            // empty input is returned unchanged.
            return string.IsNullOrEmpty(name) ? name : name.Replace("[", "(").Replace("]", ")").Replace("/", string.Empty).Replace("\\", string.Empty).Replace("*", string.Empty).Replace("?", string.Empty).Replace(":", string.Empty);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="xlsFile">The XLS file.</param>
        /// <param name="sheetIndex">
        /// Index of the sheet.
        /// <para>The sheet index does not get cached. Use 0 and -1 for visible sheets.
        /// <para>0 returns the value of the last selected/visible sheet, -1 returns the value in the selected cell
        /// and positive values return the value of the cell in that sheet.</para>
        /// </para>
        /// </param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="columnIndex">Index of the column.</param>
        /// <returns>The export value of the cell.</returns>
        public static string GetValue(XlsFile xlsFile, int sheetIndex, int rowIndex, int columnIndex)
        {
            return GetValueWithType(xlsFile, sheetIndex, rowIndex, columnIndex).Item1;
        }

        /// <summary>
        /// Get the value and underlying data type of the value
        /// </summary>
        /// <param name="xlsFile"></param>
        /// <param name="sheetIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        public static (string, Type) GetValueWithType(XlsFile xlsFile, int sheetIndex, int rowIndex, int columnIndex)
        {
            // works for 3 use cases
            // for a visible sheet this is equivalent to sheetIndex = 0
            // if we want value of active cell for active sheet
            // if we want other indexes they have to be positive at all time
            var effectiveSheetIndex = sheetIndex == -1 ? xlsFile.ActiveSheet : sheetIndex;

            (object cellValue, int cellFormat) = ReadCellValueWithFormat(xlsFile, effectiveSheetIndex, rowIndex, columnIndex);
            if (cellValue == null)
            {
                // An empty cell reads as an empty string typed as string, which callers treat as
                // "no data".
                return (string.Empty, typeof(string));
            }

            // For a formula cell the computed result is used, not the formula text.
            var value = cellValue is TFormula formula ? formula.Result : cellValue;
            // Dates are stored as serial numbers. Only the cell's format shows they are dates, so
            // this check must run before the double case below.
            if (DoesCellHaveDateTimeValue(xlsFile, effectiveSheetIndex, rowIndex, columnIndex, value, cellFormat))
            {
                // OptionsDates1904 is passed so a workbook using the 1904 date system does not
                // come out four years off.
                var dateTimeValue = FlxDateTime.FromOADate(Convert.ToDouble(value), xlsFile.OptionsDates1904);
                return (dateTimeValue.ToString(CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern), typeof(DateTime));
            }

            switch (value)
            {
                case string stringValue:
                    return (stringValue, typeof(string));
                case bool boolValue:
                    // Lower-cased to give "true" and "false" instead of .NET's "True" and "False".
                    return (boolValue.ToString().ToLower(), typeof(string));
                case TFlxFormulaErrorValue formulaError:
                    return (ConvertFormulaErrorValueToString(formulaError), typeof(string));
                case double doubleValue:
                    // Converted through decimal so the output has no exponent and no binary noise,
                    // e.g. 0.1 gives "0.1" and 3.0 gives "3".
                    return (Convert.ToDecimal(doubleValue).Into(ToFixedPointString), typeof(decimal));
                case decimal decimalValue:
                    return (decimalValue.ToString(CultureInfo.InvariantCulture), typeof(decimal));
                default:
                    return (value.ToString(), typeof(string));
            }
        }

        public static (object, int) ReadCellValueWithFormat(ExcelFile excelFile, int sheetIndex, int rowIndex, int columnIndex)
        {
            var cellFormat = -1;
            var cellValue = excelFile.GetCellValue(sheetIndex, rowIndex, columnIndex, ref cellFormat);
            // If GetCellValue leaves the format at -1, this falls back to GetCellFormat, which
            // reads from the active sheet and not from sheetIndex.
            if (cellFormat == -1)
            {
                cellFormat = excelFile.GetCellFormat(rowIndex, columnIndex);
            }

            return (cellValue, cellFormat);
        }

        /// <summary>
        /// Gets the name ranges for a collection, optionally filter out these names for a given scope
        /// </summary>
        /// <param name="file">The file</param>
        /// <param name="listOfNamedRanges">a collection of Workbook scoped or sheet scoped names</param>
        /// <param name="namedRangeScope">(Optional) The scope of ranged to filter by.</param>
        /// <returns></returns>
        public static CustomNamedRangeCollection GetNameRangesInWorkbook(XlsFile file, Dictionary<string, CustomNamedRangeCollection> listOfNamedRanges, NamedRangeScope namedRangeScope)
        {
            // A null scope, or a scope type not handled here, gives an empty collection instead of
            // null.
            if (namedRangeScope != null)
            {
                switch (namedRangeScope.Scope)
                {
                    case ExcelHelper.ExcelScopeType.WorkBook:
                        return GetNamedRangesOfWorkBookScopeFromList(listOfNamedRanges);
                    case ExcelHelper.ExcelScopeType.Sheet:
                        return GetNamedRangesOfSheetScopeFromList(file, listOfNamedRanges, namedRangeScope.Label);
                }
            }

            return CustomNamedRangeCollection.Empty;
        }

        /// <summary>
        /// Gets a list of all of the cells in a row that contain data
        /// </summary>
        /// <param name="xlsFile">The excel file</param>
        /// <param name="sheetName">The sheet which the row comes from</param>
        /// <param name="rowIndex">The row number</param>
        /// <returns>
        /// The specified row
        /// </returns>
        public static List<CellInfo> GetAllRowCells(XlsFile xlsFile, string sheetName, int rowIndex)
        {
            List<CellInfo> rowCells = new List<CellInfo>();

            if (rowIndex > 0)
            {
                try
                {
                    // This changes the file's active sheet as a side effect, and it stays changed
                    // for the caller.
                    xlsFile.ActiveSheetByName = sheetName;
                    if (!xlsFile.IsEmptyRow(rowIndex))
                    {
                        int numberOfEmptyCells = 0;
                        // The cells are 1-based. The scan stops early once
                        // MaximumBlankCellCountAllowed empty cells come in a row, and a filled
                        // cell resets that count.
                        for (int i = 1; i <= xlsFile.ColCount; i++)
                        {
                            string str = string.Empty;
                            str = GetValue(xlsFile, xlsFile.ActiveSheet, rowIndex, i);

                            if (!string.IsNullOrEmpty(str))
                            {
                                // Recall, row and column indicies are 1 based
                                CellInfo cellInfo = new CellInfo(rowIndex, i, str);
                                rowCells.Add(cellInfo);

                                numberOfEmptyCells = 0;
                            }
                            else
                            {
                                numberOfEmptyCells++;
                            }

                            if (numberOfEmptyCells == CustomAppSettingsSectionBase<CommonAppSettings>.Current.MaximumBlankCellCountAllowed)
                            {
                                break;
                            }
                        }

                        // Sort by number in case selection is out of order to preserve selection order
                        rowCells = rowCells.OrderBy(val => val.RowIndex).ToList();

                        var comparer = new CelInfoValueComparor();
                        // Distinct compares cells with CelInfoValueComparor and keeps the first
                        // one of each group in scan order.
                        rowCells = rowCells.ToList().Distinct(comparer).ToList();
                    }
                }
                catch
                {
                }
            }
            if (rowCells.Count > 1)
            {
                // Sort by column number in case selection is out of order to preserve selection order
                SortCellInfo sortCellInfo = new SortCellInfo();
                rowCells.Sort(sortCellInfo);
            }
            return rowCells;
        }

        /// <summary>
        /// Gets a list of all of the cells in a row in a given range that contain data
        /// </summary>
        /// <param name="xlsFile">The excel file</param>
        /// <param name="sheetName">The sheet which the row comes from</param>
        /// <param name="rowIndex">The row number</param>
        /// <param name="startColumnIndex">The start column index</param>
        /// <param name="endColumnIndex">The end column index</param>
        /// <returns>
        /// The specified row
        /// </returns>
        public static List<string> GetAllRowCells(XlsFile xlsFile, string sheetName, int rowIndex, int startColumnIndex, int endColumnIndex)
        {
            List<string> rowCells = new List<string>();

            if (rowIndex > 0)
            {
                try
                {
                    xlsFile.ActiveSheetByName = sheetName;
                    if (!xlsFile.IsEmptyRow(rowIndex))
                    {
                        // Every column in the range gives one entry, empty ones included, so the
                        // list position matches the column offset from startColumnIndex.
                        for (int i = startColumnIndex; i <= endColumnIndex; i++)
                        {
                            string str = string.Empty;
                            str = GetValue(xlsFile, xlsFile.ActiveSheet, rowIndex, i);
                            rowCells.Add(str);
                        }
                    }
                }
                catch
                {
                }
            }
            return rowCells;
        }

        /// <summary>
        /// Gets a list of all of the cells in a column that contain data
        /// </summary>
        /// <param name="xlsFile">The excel file</param>
        /// <param name="sheetName">The sheet which the column comes from</param>
        /// <param name="columnIndex">The column number</param>
        /// <returns>
        /// The specified column
        /// </returns>
        public static List<CellInfo> GetAllColumnCells(XlsFile xlsFile, string sheetName, int columnIndex)
        {
            List<CellInfo> rowCells = new List<CellInfo>();
            SortCellInfo sortCellInfo = new SortCellInfo();
            if (columnIndex > 0)
            {
                try
                {
                    xlsFile.ActiveSheetByName = sheetName;
                    for (int i = 1; i <= xlsFile.RowCount; i++)
                    {
                        string str = string.Empty;
                        str = GetValue(xlsFile, xlsFile.ActiveSheet, i, columnIndex);

                        if (!string.IsNullOrEmpty(str))
                        {
                            // Values are trimmed here, while the row version keeps the raw text.
                            str = str.Trim();
                            CellInfo rowCell = new CellInfo(i, columnIndex, str);
                            rowCells.Add(rowCell);
                        }
                    }
                    rowCells = rowCells.OrderBy(val => val.ColumnIndex).ToList(); // Sort by row number in case selection is out of order to preserve selection order
                    var comparer = new CelInfoValueComparor();
                    rowCells = rowCells.ToList().Distinct(comparer).ToList();
                }
                catch
                {
                }
            }
            if (rowCells.Count > 1)
            {
                rowCells.Sort(sortCellInfo); // Sort by column number in case selection is out of order to preserve selection order
            }
            return rowCells;
        }

        /// <summary>
        /// Retrieves all used sheets for an excel file
        /// </summary>
        /// <param name="openedFile">The opened xls file models</param>
        /// <returns>Information about sheets in a SheetsInfo object</returns>
        public static SheetsInfo GetAllUsedSheets(this XlsFile openedFile)
        {
            SheetsInfo sheetsInfo = new SheetsInfo();
            int numberOfSheets = openedFile.SheetCount;
            for (int i = 1; i <= numberOfSheets; i++)
            {
                sheetsInfo.Add(i, openedFile.GetSheetName(i));
            }

            return sheetsInfo;
        }

        public static bool ScopeExists(XlsFile openedFile, string scopeName)
        {
            var found = false;
            // A null or empty scope name counts as found.
            if (string.IsNullOrEmpty(scopeName))
            {
                found = true;
            }
            else
            {
                var numberOfSheets = openedFile.SheetCount;
                for (int i = 1; i <= numberOfSheets; i++)
                {
                    // The name must match exactly, including case.
                    if (openedFile.GetSheetName(i) == scopeName)
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        public static CustomNamedRangeCollection GetSheetScopedNamedRanges(SheetsInfo sheets, Dictionary<string, CustomNamedRangeCollection> allNamedRanges, string sheetName)
        {
            // An empty collection is returned unless the name is both a key in the dictionary and
            // a sheet in sheets.
            if (!allNamedRanges.TryGetValue(sheetName, out CustomNamedRangeCollection namedRange) || !sheets.ContainsName(sheetName))
            {
                return CustomNamedRangeCollection.Empty;
            }

            return namedRange;
        }

        /// <summary>
        /// Adds a spreadsheet note to a celll
        /// </summary>
        /// <param name="xlsFile">The xlsFile</param>
        /// <param name="commentText">The comment to add</param>
        /// <param name="rowIndex">The cells row index</param>
        /// <param name="columnIndex">The cells column index</param>
        public static void AddComment(XlsFile xlsFile, string commentText, int rowIndex, int columnIndex)
        {
            var props = TCommentProperties.CreateStandard(rowIndex, columnIndex, xlsFile);

            // The note box is sized to fit the text before it is written. The numeric arguments
            // are passed to AutofitComment as they are.
            props.Anchor = xlsFile.AutofitComment(new TRichString(commentText), 1.6, true, 1.1, 0, props.Anchor);
            props.AltText = commentText;

            xlsFile.SetComment(rowIndex, columnIndex, new TRichString(commentText), "GalveRia", props);
        }

        /// <summary>
        /// Deletes a column
        /// </summary>
        /// <param name="xlsFile">The FlexCel data and data manager</param>
        /// <param name="columnIndex">The column index</param>
        public static void DeleteColumn(XlsFile xlsFile, int columnIndex)
        {
            // Every used row of the column is given, and NoneRight shifts the later columns left to
            // fill the gap.
            var cellRange = new TXlsCellRange(1, columnIndex, xlsFile.RowCount, columnIndex);
            xlsFile.DeleteRange(cellRange, TFlxInsertMode.NoneRight);
        }

        internal static CustomNamedRangeCollection GetNamedRangesOfWorkBookScopeFromList(Dictionary<string, CustomNamedRangeCollection> namedRangeCollection)
        {
            if (namedRangeCollection == null)
                return CustomNamedRangeCollection.Empty;

            return namedRangeCollection
                .Values
                .SelectMany(x => x)
                .Where(range => range.Scope == 0)
                .OrderBy(range => range.Name)
                .Into(CustomNamedRangeCollection.Create);
        }

        internal static CustomNamedRangeCollection GetNamedRangesOfSheetScopeFromList(XlsFile xlsFile, Dictionary<string, CustomNamedRangeCollection> namedRangeCollection, string sheetName)
        {
            var sheetIndex = -1;
            if (xlsFile != null)
            {
                sheetIndex = xlsFile.GetSheetIndex(sheetName ?? string.Empty, false);
            }

            // A missing file or an unknown sheet gives index -1, so an empty collection comes
            // back.
            if (sheetIndex <= 0 || !namedRangeCollection.TryGetValue(sheetName, out CustomNamedRangeCollection ranges))
            {
                return CustomNamedRangeCollection.Empty;
            }

            return ranges
                .Where(range => range.Scope == sheetIndex)
                .OrderBy(range => range.Name)
                .Into(CustomNamedRangeCollection.Create);
        }

        internal static List<TXlsNamedRange> GetNamedRangesOfSheetScope(XlsFile xlsFile, string sheetName)
        {
            var sheetIndex = -1;
            if (xlsFile != null)
            {
                sheetIndex = xlsFile.GetSheetIndex(sheetName == null ? string.Empty : sheetName, false);
            }

            List<TXlsNamedRange> namedRangeList = new List<TXlsNamedRange>();

            if (sheetIndex > 0)
            {
                int numberOfNamedRanges = xlsFile.NamedRangeCount;
                for (int i = 1; i <= numberOfNamedRanges; i++)
                {
                    TXlsNamedRange namedRangeItem = xlsFile.GetNamedRange(i);

                    int top = namedRangeItem.Top;
                    int right = namedRangeItem.Right;

                    // This filter is the same as IsValidCustomNamedRange, plus two extra
                    // conditions: the name must belong to a sheet, and it must point at the
                    // requested sheet.
                    if (namedRangeItem.BuiltIn == false && namedRangeItem.IsOneCell == true && namedRangeItem.SheetIndex > 0 &&
                        top > 0 && right > 0 && namedRangeItem.NameSheetIndex > 0 && sheetIndex == namedRangeItem.SheetIndex)
                    {
                        namedRangeList.Add(namedRangeItem);
                    }
                }
                return namedRangeList.OrderBy(range => range.Name).ToList();
            }

            return new List<TXlsNamedRange>();
        }

        internal static string GetSheet(XlsFile xlsFile, int sheetIndex)
        {
            string sheet = null;
            // Index 0 is never looked up and gives null, as does an index that FlexCel rejects.
            if (sheetIndex != 0)
            {
                try
                {
                    sheet = xlsFile.GetSheetName(sheetIndex);
                }
                catch
                {
                    sheet = null;
                }
            } // End if (sheetIndex != 0)

            return sheet;
        }

        private static bool DoesCellHaveDateTimeValue(ExcelFile excelFile, int sheetIndex, int rowIndex, int columnIndex, object cellValue, int cellFormat)
        {
            // A format index of 0 or below is treated as not a date without checking it.
            if (cellFormat <= 0)
            {
                return false;
            }

            var visibleFormat = excelFile.GetCellVisibleFormatDef(sheetIndex, rowIndex, columnIndex);

            var specialFormatColor = TUIColor.Empty; // Cannot use * syntax
            // FormatValue is called only for its isDate and isDateTimeSpan outputs, and the
            // formatted text is discarded.
            TFlxNumberFormat.FormatValue(cellValue, visibleFormat.Format, ref specialFormatColor, excelFile, out var isDate, out var isDateTimeSpan);
            return isDate || isDateTimeSpan;
        }

        private static string ConvertFormulaErrorValueToString(TFlxFormulaErrorValue formulaErrorValue)
        {
            switch (formulaErrorValue)
            {
                case TFlxFormulaErrorValue.ErrDiv0: return "#DIV/0!";
                case TFlxFormulaErrorValue.ErrNA: return "#N/A";
                case TFlxFormulaErrorValue.ErrName: return "#NAME?";
                case TFlxFormulaErrorValue.ErrNull: return "#NULL!";
                case TFlxFormulaErrorValue.ErrNum: return "#NUM!";
                case TFlxFormulaErrorValue.ErrRef: return "#REF!";
                case TFlxFormulaErrorValue.ErrValue: return "#VALUE!";
            }

            // Error kinds not listed here turn into an empty string.
            return string.Empty;
        }

        private static string ToFixedPointString(decimal valueToConvert)
        {
            // Ten fixed decimals with the zeros trimmed, e.g. 2.5 gives "2.5000000000", then
            // "2.5". Any digits after the tenth place are rounded.
            var fixedPointString = valueToConvert.ToString("F10", CultureInfo.InvariantCulture);
            fixedPointString = RemoveTrailingZeros(fixedPointString);

            return IsEndWithSeparator(fixedPointString)
                ? RemoveTrailingSeparator(fixedPointString)
                : fixedPointString;
        }

        private static string RemoveTrailingSeparator(string fixedPointString)
        {
            // This removes the separator left behind when every decimal was zero, e.g. "7." gives
            // "7".
            return fixedPointString.Remove(fixedPointString.Length - 1);
        }

        private static bool IsEndWithSeparator(string value)
        {
            return value.EndsWith(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
        }

        private static string RemoveTrailingZeros(string fixedPointString)
        {
            return fixedPointString.TrimEnd("0".ToCharArray());
        }
    }
}
