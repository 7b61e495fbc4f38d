/*
 * Serves rows of an Excel workbook to the variable-row import, with one ExcelVariableRowContext
 * per row.
 */
using FlexCel.XlsAdapter;
using GalveRia.Properties;

namespace GalveRia.DpmServices.Models
{
    public sealed class ExcelVariableRowSource : IVariableRowSource
    {
        public XlsFile File { get; }

        /// <summary>
        /// Excel rows are counted from 1.
        /// </summary>
        public int RowStartIndex { get; } = 1;

        public ExcelVariableRowSource(XlsFile file) => File = file;

        public string SourceName => File.ActiveFileName;

        public int RowCount => File.RowCount;

        /// <summary>
        /// The column argument is not used; Excel contexts resolve columns on each read.
        /// </summary>
        public IVariableRowContext CreateContext(int row, int column, bool shouldUseDimensionNames) =>
            new ExcelVariableRowContext(File, row, shouldUseDimensionNames);

        public IDataCellNameProvider GetDataCellNameProvider(CellPosition startCell, int xOffset) => 
            new ExcelDataCellNameProvider(startCell, xOffset);
    }
}
