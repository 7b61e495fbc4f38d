// Stands in for FlexCel's cell value types (FlexCel.Core): formulas, rich text, formula errors,
// Excel serial dates and number-format checks. Number formats are read with NPOI.
using System;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;

namespace FlexCel.Core
{
    /// <summary>A formula as text ("=A1*2") with the result last calculated for it, if any.</summary>
    public class TFormula
    {
        public TFormula(string text) : this(text, null)
        {
        }

        internal TFormula(string text, object result)
        {
            Text = text;
            Result = result;
        }

        public string Text { get; }

        public object Result { get; }

        public override string ToString() => Text;
    }

    /// <summary>Text of a comment or a cell.</summary>
    public class TRichString
    {
        public TRichString(string value)
        {
            Value = value ?? string.Empty;
        }

        public string Value { get; }

        public override string ToString() => Value;
    }

    /// <summary>Formula errors; each value is the error code Excel stores for it.</summary>
    public enum TFlxFormulaErrorValue
    {
        ErrNull = 0x00,
        ErrDiv0 = 0x07,
        ErrValue = 0x0F,
        ErrRef = 0x17,
        ErrName = 0x1D,
        ErrNum = 0x24,
        ErrNA = 0x2A
    }

    /// <summary>Excel serial dates: days since 1899-12-30, or since 1904-01-01 in 1904 workbooks.</summary>
    public static class FlxDateTime
    {
        private const double Days1904 = 1462;

        public static DateTime FromOADate(double value, bool dates1904) => DateTime.FromOADate(dates1904 ? value + Days1904 : value);

        public static double ToOADate(DateTime value, bool dates1904) => value.ToOADate() - (dates1904 ? Days1904 : 0);
    }

    public static class TFlxNumberFormat
    {
        private static readonly Regex ElapsedTime = new Regex(@"\[(h+|m+|s+)\]", RegexOptions.IgnoreCase);

        /// <summary>
        /// Formats a value with an Excel number format, and tells whether the format shows a date
        /// or an elapsed time ("[h]:mm").
        /// </summary>
        public static string FormatValue(object value, string format, ref TUIColor color, ExcelFile workbook, out bool isDate, out bool isDateTimeSpan)
        {
            isDateTimeSpan = !string.IsNullOrEmpty(format) && ElapsedTime.IsMatch(format);
            isDate = !isDateTimeSpan && !string.IsNullOrEmpty(format) && DateUtil.IsADateFormat(-1, format);
            if (value is double number)
            {
                return new DataFormatter().FormatRawCellContents(number, -1, format ?? "General", workbook.OptionsDates1904);
            }

            return value?.ToString() ?? string.Empty;
        }
    }
}
