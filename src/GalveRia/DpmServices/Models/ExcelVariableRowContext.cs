/*
 * Exposes one worksheet row of an XlsFile as an IVariableRowContext. Reads go to the file's active
 * sheet, so the caller must select the sheet before creating contexts.
 */
using System.Collections.Generic;
using Common.Helpers;
using Data;
using FlexCel.XlsAdapter;

namespace GalveRia.DpmServices.Models
{
    public sealed class ExcelVariableRowContext : IVariableRowContext
    {
        public ExcelVariableRowContext(XlsFile file, int row, bool shouldUseDimensionNames)
        {
            File = file;
            Row = row;
            ShouldUseDimensionNames = shouldUseDimensionNames;
        }

        private XlsFile File { get; }

        private int Row { get; }

        public bool ShouldUseDimensionNames { get; }

        /// <summary>
        /// Returns the trimmed cell text, or null when the helper yields null for the cell.
        /// </summary>
        public string TryGetCellValue(int columnIndex) =>
            FlexCelHelper.GetValue(File, File.ActiveSheet, Row, columnIndex)?.Trim();

        /// <summary>
        /// Unlike TryGetCellValue, this passes the active sheet's name rather than its index to the
        /// helper.
        /// </summary>
        public IReadOnlyList<string> GetAllRowCells(int startColumnIndex, int endColumnIndex) =>
            FlexCelHelper.GetAllRowCells(File, File.ActiveSheetByName, Row, startColumnIndex, endColumnIndex);

        public string GetCellName(int columnIndex) => ExcelHelper.GetCellName(Row, columnIndex);

        /// <summary>
        /// Produces the plain validation data type; SqlContext returns its SQL-specific subtype.
        /// </summary>
        public TablesImportRowValidationData CreateDimensionValidationData(string cellReference, string validationMessage) =>
            new TablesImportRowValidationData(cellReference, validationMessage);
    }
}
