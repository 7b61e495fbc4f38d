/*
 * Contract for reading a table layout definition from XML and adding cell codes for header cells
 * and default columns.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Data;
using Data.Interfaces;

namespace Services
{
    public interface ITableLayoutProcessor
    {
        ITableLayoutDefinition GetTableLayoutDefinition(XDocument document, string tableEntryId);
        void AddCellCodes(ICollection<CellCode> cellCodes, TableHeaderCellDefinition hcDefinition, Axis axis);
        void AddDefaultColumnsCellCode(ITableLayoutDefinition definition, TableCellData newCell);
    }
}
