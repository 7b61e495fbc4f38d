// Stands in for FlexCel's cell addresses, cell ranges and named ranges (FlexCel.Core). Rows and
// columns are 1-based, as FlexCel counts them; NPOI parses the A1 text.
using NPOI.SS.Util;

namespace FlexCel.Core
{
    public class TCellAddress
    {
        /// <summary>Reads an address such as "B3" or "$B$3".</summary>
        public TCellAddress(string address)
        {
            var reference = new CellReference(address);
            Row = reference.Row + 1;
            Col = reference.Col + 1;
        }

        public int Row { get; }

        public int Col { get; }

        /// <summary>The column letters of a 1-based column: 1 gives "A", 27 gives "AA".</summary>
        public static string EncodeColumn(int column) => CellReference.ConvertNumToColString(column - 1);
    }

    public class TXlsCellRange
    {
        public TXlsCellRange()
        {
        }

        public TXlsCellRange(int top, int left, int bottom, int right)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }

        /// <summary>Reads a range such as "D2:D1048576".</summary>
        public TXlsCellRange(string range)
        {
            var address = CellRangeAddress.ValueOf(range);
            Top = address.FirstRow + 1;
            Left = address.FirstColumn + 1;
            Bottom = address.LastRow + 1;
            Right = address.LastColumn + 1;
        }

        public int Top { get; set; }

        public int Left { get; set; }

        public int Bottom { get; set; }

        public int Right { get; set; }

        public bool IsOneCell => Top == Bottom && Left == Right;
    }

    /// <summary>
    /// A defined name. NameSheetIndex is the sheet the name belongs to (0 for the workbook);
    /// SheetIndex and the range are what the name points at, when it points at cells of a sheet.
    /// </summary>
    public class TXlsNamedRange : TXlsCellRange
    {
        public string Name { get; set; }

        /// <summary>What the name refers to, e.g. "=Countries!$A$2:$A$249".</summary>
        public string RangeFormula { get; set; }

        public int NameSheetIndex { get; set; }

        public int SheetIndex { get; set; }

        public bool Hidden { get; set; }

        public bool BuiltIn { get; internal set; }
    }
}
