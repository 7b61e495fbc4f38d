/*
 * Identifies a cell or set of cells in a table by alias plus row, column and sheet codes, taken
 * either as given codes or by parsing text such as "t1, r010, c020". Each code can be a single
 * code, an all-set, or an all-set with a filter expression, and filters count when checking
 * whether the reference touches a table. Display text, equality and hashing all come from the
 * alias, the combined cell code and an "All ..." postfix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Data;
using EnsureThat;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal sealed class TableCellReference : TableCellReferenceBase, IEquatable<TableCellReference>
    {
        /// <summary>
        /// A code is an optional one- or two-character prefix, the axis letter, then digits, 999 or
        /// NNN, as in "r010" or "rNNN", or else the literal "All Rows". The column and sheet
        /// patterns have the same form, and a sheet may also have "ALL COUNTRIES" after its letter.
        /// </summary>
        public const string RowCodePattern = "(^\\w{0,2}(r|R)(\\d+|999|NNN)|All Rows)$";
        public const string ColumnCodePattern = "(^\\w{0,2}(c|C)(\\d+|999|NNN)|All Columns)$";
        public readonly string SheetCodePattern = "(^\\w{0,2}(s|S)(\\d+|999|NNN|" + AllCountriesSheetName + ")|All Sheets)$";
        private const string AllCountriesSheetName = "ALL COUNTRIES";
        public const string AllTablesScope = "All Tables";

        /// <summary>
        /// Axes that parsed text does not mention stay Empty.
        /// </summary>
        private TableCellReferenceCode _row = TableCellReferenceCode.Empty;
        private TableCellReferenceCode _column = TableCellReferenceCode.Empty;
        private TableCellReferenceCode _sheet = TableCellReferenceCode.Empty;

        public TableCellReference(string tableAlias, TableCellReferenceCode row, TableCellReferenceCode column, TableCellReferenceCode sheet)
            : base(tableAlias)
        {
            Ensure.That(row, "row").IsNotNull();
            Ensure.That(column, "column").IsNotNull();
            Ensure.That(sheet, "sheet").IsNotNull();

            _row = row;
            _column = column;
            _sheet = sheet;
        }

        public TableCellReference(string tableAlias, string formula)
            : base(tableAlias)
        {
            Ensure.That(formula, "formula").IsNotNullOrWhiteSpace();

            ParseFormula(formula);
        }

        public override string TableCellCode
        {
            get { return CellCodeStringHelper.GetCodesString(Sheet.Code, Row.Code, Column.Code, true); }
        }

        public override string ToDisplayNameString()
        {
            return TableAlias + " " + TableCellCode + GetAllRowsColumnsSheetsPostFix();
        }

        public override bool DoesReferenceTable(string tableCode)
        {
            return base.DoesReferenceTable(tableCode) || DoesFilterReferenceTable(tableCode);
        }

        public override bool DoesReferenceTable(string tableCode, string sheetCode)
        {
            return base.DoesReferenceTable(tableCode, sheetCode) || DoesFilterReferenceTable(tableCode, sheetCode);
        }

        public override TableCellReferenceCode GetCellCode(Axis axis)
        {
            switch (axis)
            {
                case Axis.Sheet: return _sheet;
                case Axis.Row: return _row;
                case Axis.Column: return _column;
                default: throw new InvalidOperationException("Unknown Axis type");
            }
        }

        public override void SetCellCode(TableCellReferenceCode code, Axis axis)
        {
            Ensure.That(code, "code").IsNotNull();

            switch (axis)
            {
                case Axis.Sheet:
                    _sheet = code;
                    break;
                case Axis.Row:
                    _row = code;
                    break;
                case Axis.Column:
                    _column = code;
                    break;
                default:
                    throw new InvalidOperationException("Unknown Axis type");
            }
        }

        /// <summary>
        /// The clone shares the code objects with the original, including any filter; SetCellCode
        /// on either one replaces a code only in that instance.
        /// </summary>
        public override object Clone()
        {
            return new TableCellReference(TableAlias, Row, Column, Sheet);
        }

        /// <summary>
        /// Hash and equality both use the display text, so two references that render alike are
        /// equal. Changing a code or the alias after storing the reference in a hashed collection
        /// changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return ToDisplayNameString();
        }

        public override bool Equals(object obj)
        {
            var other = obj as TableCellReference;
            return other != null && Equals(other);
        }

        public bool Equals(TableCellReference other)
        {
            if (other == null) return false;
            return ToDisplayNameString() == other.ToDisplayNameString();
        }

        private bool DoesFilterReferenceTable(string tableCode)
        {
            return new[] { Row, Column, Sheet }.Any(c => c.Filter?.DoesReferenceTable(tableCode) ?? false);
        }

        private bool DoesFilterReferenceTable(string tableCode, string sheetCode)
        {
            return new[] { Row, Column, Sheet }.Any(c => c.Filter?.DoesReferenceTable(tableCode, sheetCode) ?? false);
        }

        /// <summary>
        /// Each comma piece is tested against the row, column and sheet patterns in that order. A
        /// piece matching none becomes the alias, so the last such piece wins. Example: "{t1, r010,
        /// c020}" sets alias "t1", row "R010" and column "C020", and leaves the sheet Empty.
        /// </summary>
        private void ParseFormula(string formula)
        {
            var formulaParts = SplitByComa(formula);

            foreach (var part in formulaParts)
            {
                if (IsCodeString(part, RowCodePattern))
                {
                    _row = GetCode(part);
                    continue;
                }
                if (IsCodeString(part, ColumnCodePattern))
                {
                    _column = GetCode(part);
                    continue;
                }
                if (IsCodeString(part, SheetCodePattern))
                {
                    _sheet = GetCode(part);
                    continue;
                }
                TableAlias = part;
            }
        }

        private IEnumerable<string> SplitByComa(string formula)
        {
            // The text is split on every comma, braces and parentheses are trimmed from each
            // piece's ends, and blank pieces are dropped.
            return formula.Split(',').Select(RemoveBrackets).Where(s => !string.IsNullOrWhiteSpace(s));
        }

        private string RemoveBrackets(string str)
        {
            return str.Trim().TrimStart('{', '(').TrimEnd('}', ')');
        }

        private bool IsCodeString(string content, string codePattern)
        {
            return Regex.IsMatch(content, codePattern, RegexOptions.Compiled);
        }

        private TableCellReferenceCode GetCode(string rawCode)
        {
            // Codes ending in NNN or 999, or starting with "All", become the shared all-set. Other
            // codes are upper-cased, and a sheet code ending in "ALL COUNTRIES", such as "sALL
            // COUNTRIES", is reduced to "ALL COUNTRIES".
            return IsAllSetString(rawCode) ? TableCellReferenceCode.IsAllSet : TableCellReferenceCode.Create(RemoveCodeTypeFromAllCountriesSheetCode(rawCode.ToUpper()));
        }

        private bool IsAllSetString(string str)
        {
            return str.EndsWith("NNN") || str.EndsWith("999") || str.StartsWith("All");
        }

        private string RemoveCodeTypeFromAllCountriesSheetCode(string code)
        {
            return code.EndsWith(AllCountriesSheetName) ? AllCountriesSheetName : code;
        }

        private string GetAllRowsColumnsSheetsPostFix()
        {
            // Example: a filtered all-rows code with a single column gives "All Rows Where" plus
            // the filter text; several all-axes are joined with ", ".
            var allStrings = new[] { Row.GetIsAllString("Rows"), Column.GetIsAllString("Columns"), Sheet.GetIsAllString("Sheets") };
            return string.Join(", ", allStrings.Where(p => !string.IsNullOrEmpty(p)));
        }
    }
}
