namespace Data
{
	/// <summary>
	/// Table total rows style defines how the total rows within Quick Tables are aligned, such as is Italicised, bolded
	/// and overlines and underlines
	/// </summary>
	public class TableTotalRowStyle
	{
		public bool UseSingleLineAbove { get; set; }
		/// <summary>
		/// Sets how the total row is underlined, while UseSingleLineAbove only switches on a line
		/// above the row.
		/// </summary>
		public QuickTableLineStyle UnderlineStyle { get; set; }
		public bool IsItalicised { get; set; }
		public bool IsBold { get; set; }
	}
}
