using Data.Enums;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class DataTypeExtensions
    {
        /// <summary>
        /// Text facts (strings and text blocks alike) are written as ix:nonNumeric and may run on
        /// in continuations.
        /// </summary>
        public static bool IsTextType(this DataType dataType) => dataType == DataType.Text;
    }
}
