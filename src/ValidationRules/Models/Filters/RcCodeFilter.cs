/*
 * Filter that selects by a table code with optional row, column and sheet strings, written as
 * attributes named TableCode, Row, Column and Sheet.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using EnsureThat;
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class RcCodeFilter : FilterBase
    {
        public RcCodeFilter()
        {
        }

        /// <summary>
        /// This constructor calls the empty base constructor, so IsComplement stays false. Only
        /// tableCode is checked, and the three optional strings are stored as given, null included.
        /// </summary>
        public RcCodeFilter(string tableCode, string rowListString, string columnListString, string sheet)
        {
            Ensure.That(tableCode, nameof(tableCode)).IsNotNullOrWhiteSpace();

            TableCode = tableCode;
            RowListString = rowListString;
            ColumnListString = columnListString;
            Sheet = sheet;
        }


        [XmlAttribute]
        public string TableCode { get; set; }


        [XmlAttribute(AttributeName = "Row")]
        [DefaultValue("")]
        public string RowListString { get; set; }


        [XmlAttribute(AttributeName = "Column")]
        [DefaultValue("")]
        public string ColumnListString { get; set; }


        [XmlAttribute]
        [DefaultValue("")]
        public string Sheet { get; set; }
    }
}
