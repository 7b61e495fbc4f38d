/*
 * Fixed FlexCel fill colors for kinds of spreadsheet cells: row and column headers, typed-domain
 * headers, content and blocked cells.
 */
using FlexCel.Core;

namespace Common.Constants
{
    public static class ExcelCellForegroundColors
    {
        public static TExcelColor RowHeader =  (TExcelColor)TUIColor.FromArgb(238, 236, 225);

        public static TExcelColor ColumnHeader = (TExcelColor)TUIColor.FromArgb(242, 220, 219);

        /// <summary>
        /// Theme color Background1 with a tint of -0.05, a slightly darker shade that follows the
        /// workbook theme.
        /// </summary>
        public static TExcelColor VariableRowTableTypedDomainHeader = TExcelColor.FromTheme(TThemeColor.Background1, -0.05);

        public static TExcelColor Content = (TExcelColor)TUIColor.FromArgb(197, 217, 241);

        public static TExcelColor Blocked = (TExcelColor)TUIColor.FromArgb(191, 191, 191);
    }
}
