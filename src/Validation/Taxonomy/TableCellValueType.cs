/*
 * Pairs the internal data type with an XBRL data type name; only DataType.Numeric counts as
 * numeric, which decides whether a value carries a threshold.
 */
using EnsureThat;
using Data.Enums;
using System;

namespace Validation.Taxonomy
{
    internal sealed class TableCellValueType
    {
        /// <summary>
        /// Shared instance that the search service uses for Z-axis constraint values.
        /// </summary>
        public readonly static TableCellValueType StringType = new TableCellValueType(DataType.Text, "xbrli:stringItemType");

        public DataType DataType { get; }
        public string XbrlDataType { get; }
        public bool IsNumeric => this.DataType == DataType.Numeric;

        public TableCellValueType(DataType dataType, string xbrlDataType = "")
        {
            Ensure.That(xbrlDataType).IsNotNull();
            this.DataType = dataType;
            this.XbrlDataType = xbrlDataType;
        }
    }
}
