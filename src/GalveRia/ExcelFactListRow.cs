/*
 * Holds one value read from a spreadsheet, together with its table, sheet, row and column; Format
 * is optional and defaults to null.
 */
namespace GalveRia
{
	public class ExcelFactListRow
	{
		public ExcelFactListRow(string table, string sheet, string row, string column, object value, string format = null)
		{
			Table = table;
			Sheet = sheet;
			Row = row;
			Column = column;
			Value = value;
			Format = format;
		}

		public string Table { get; }
		public string Sheet { get; }
		public string Row { get; }
		public string Column { get; }
		public object Value { get; }
		public string Format { get; }
	}
}
