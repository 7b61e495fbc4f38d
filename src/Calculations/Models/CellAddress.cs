/*
 * Locates a cell by table, sheet, row and column codes, which are what equality, hashing and XML
 * cover. The numeric row and column indexes are set only by the full constructor and are neither
 * serialized nor compared, so two addresses that differ only in index are equal.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using EnsureThat;

namespace Calculations.Models
{
    public sealed class CellAddress : IEquatable<CellAddress>
    {
        /// <summary>
        /// Starts SheetCode empty, so an address read from XML without the attribute has an empty
        /// sheet rather than null.
        /// </summary>
        public CellAddress()
        {
            SheetCode = string.Empty;
        }

        public CellAddress(string tableCode, string sheetCode, string rowCode, int rowIndex, string columnCode, int columnIndex)
        {
            Ensure.That(tableCode).IsNotNullOrWhiteSpace();
            Ensure.That(rowCode).IsNotNullOrWhiteSpace();
            Ensure.That(columnCode).IsNotNullOrWhiteSpace();

            TableCode = tableCode;
            SheetCode = sheetCode;
            RowCode = rowCode;
            RowIndex = rowIndex;
            ColumnCode = columnCode;
            ColumnIndex = columnIndex;
        }

        [XmlAttribute]
        public string TableCode { get; set; }

        /// <summary>
        /// An empty SheetCode is the default value, so it is left out of the XML and read back as empty.
        /// </summary>
        [XmlAttribute, DefaultValue("")]
        public string SheetCode { get; set; }

        [XmlAttribute]
        public string RowCode { get; set; }

        /// <summary>
        /// Get-only, so XmlSerializer cannot set it and a deserialized address keeps 0; the same
        /// holds for ColumnIndex.
        /// </summary>
        [XmlIgnore]
        public int RowIndex { get; }

        [XmlAttribute]
        public string ColumnCode { get; set; }

        [XmlIgnore]
        public int ColumnIndex { get; }

        public bool Equals(CellAddress other)
        {
            return other != null &&
                   string.Equals(TableCode, other.TableCode) &&
                   string.Equals(SheetCode, other.SheetCode) &&
                   string.Equals(RowCode, other.RowCode) &&
                   string.Equals(ColumnCode, other.ColumnCode);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CellAddress);
        }

        public override int GetHashCode()
        {
            // Mixes the four codes with the factor 397; a null SheetCode contributes 0 instead of
            // calling GetHashCode on it.
            return (((TableCode.GetHashCode() * 397) ^ (SheetCode?.GetHashCode() ?? 0)) * 397 ^ RowCode.GetHashCode()) * 397 ^ ColumnCode.GetHashCode();
        }
    }
}
