/*
 * Cloneable rule for formatting values of one data type: format string, names, separators and
 * culture, with GetFormatProvider supplying an IFormatProvider.
 */
namespace Data.Interfaces
{
	using System;
	using Enums;

	public interface IXbrlTransformationRule : System.ICloneable
	{
		string FormatString { get; set; }
		string Name { get; set; }
		string DisplayLabel { get; set; }
		DataType DataType { get; set; }
		string ThousandsSeparator { get; set; }
		string DecimalSeparator { get; set; }

		string Culture { get; set; }

        bool IsNewFormatRule { get; }

        IFormatProvider GetFormatProvider();
    }
}
