/*
 * Describes one spreadsheet column header: its raw and display text, allowed cell values, data
 * type, type name and a flag that starts false, with an empty value list.
 */
using Data.Enums;
using System.Collections.Generic;

namespace Data
{
    public class ExcelHeaderInfo
    {
        public string Header { get; set; }
        public string HeaderDisplayName { get; set; }
        public List<string> PossibleCellValues { get; set; }
        public DataType DataType { get; set; }
        public string Type { get; set; }
        public bool IsTypedDomainItemHeader { get; set; }

        public ExcelHeaderInfo()
        {
            IsTypedDomainItemHeader = false;
            PossibleCellValues = new List<string>();
        }
    }
}
