/*
 * Rebuilds mapping tables from the saved element and then asks the mapping service to restore them
 * on the document. Each MappingTable child yields a table typed by its Type attribute. The table's
 * root column, root data entries, columns and mapped entries are read from named child elements,
 * along with an optional timestamp. All tables are added to the document before
 * RestoreMappingTables is called once, so the service sees the full set.
 */
using System.Linq;
using System.Xml;

using Common;
using Common.Helpers;
using Data;
using Services.Contracts.Mapping;
using Services.Serialization.Contracts;

namespace Services.Serialization.Readers
{
    internal sealed class MappingTablesReader : RatDocumentReaderBase
    {
        private readonly IMappingService _mappingService;

        public MappingTablesReader(IMappingService mappingService)
        {
            _mappingService = mappingService;
        }

        protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
        {
            foreach (var tableXElement in ReadElement(xmlReader).Elements("MappingTable"))
            {
                var mappingTable = new MappingTable(
                        EnumHelper.ToEnum<MappingIdentifierType>(tableXElement.Attribute("Type").Value))
                {
                    // The root column sits one level down, inside RootColumn and then
                    // MappingColumn.
                    RootColumn = GetMappingColumnFromXElement(tableXElement.Element("RootColumn")?.Element("MappingColumn")),
                    RootData = GetDataEntryListFromXElement(tableXElement.Element("RootData")),
                    Columns = GetMappingColumnListFromXElement(tableXElement.Element("Columns")),
                    MappedData = GetMappedValuesListFromXElement(tableXElement.Element("MappedValues"))
                };

                ReadTimeStamp(tableXElement, mappingTable);
                document.MappingTables.Add(mappingTable);
            }

            // Runs once after the loop, including when no tables were read.
            _mappingService.RestoreMappingTables(document);
        }

        private MappingColumn GetMappingColumnFromXElement(System.Xml.Linq.XElement mappingColumn)
        {
            // uniqueId, headerText and isDeletable are required, and isDeletable must be true or
            // false for bool.Parse.
            return new MappingColumn
            {
                UniqueId = mappingColumn.Attribute("uniqueId").Value,
                HeaderText = mappingColumn.Attribute("headerText").Value,
                IsDeletable = bool.Parse(mappingColumn.Attribute("isDeletable").Value)
            };
        }

        private System.Collections.Generic.List<DataEntry> GetDataEntryListFromXElement(System.Xml.Linq.XContainer xElement)
        {
            // Children with other names are skipped; with no matching children the list is empty.
            return xElement
                .Elements("DataEntry")
                .Select(GetDataEntryFromXElement)
                .ToList();
        }

        private System.Collections.Generic.List<MappingColumn> GetMappingColumnListFromXElement(System.Xml.Linq.XContainer xElement)
        {
            return xElement
                .Elements("MappingColumn")
                .Select(GetMappingColumnFromXElement)
                .ToList();
        }

        private System.Collections.Generic.List<MappingEntry> GetMappedValuesListFromXElement(System.Xml.Linq.XContainer xElement)
        {
            return xElement
                .Elements("MappingEntry")
                .Select(GetMappingEntryFromXElement)
                .ToList();
        }

        private static void ReadTimeStamp(System.Xml.Linq.XElement xmlElement, IVersionable versionable)
        {
            // A missing TimeStamp gives null. When present, it is parsed with DateTime.Parse under
            // the current culture.
            versionable.TimeStamp = xmlElement.Attribute("TimeStamp") != null
                ? (System.DateTime?)System.DateTime.Parse(xmlElement.Attribute("TimeStamp").Value)
                : null;
        }

        private DataEntry GetDataEntryFromXElement(System.Xml.Linq.XElement dataEntryXElement)
        {
            // Values are passed in the order uniqueId, columnId, value, and all three attributes
            // are required.
            return new DataEntry(
                dataEntryXElement.Attribute("uniqueId").Value,
                dataEntryXElement.Attribute("columnId").Value,
                dataEntryXElement.Attribute("value").Value);
        }

        private MappingEntry GetMappingEntryFromXElement(System.Xml.Linq.XElement mappingEntry)
        {
            // Same as a data entry plus a fourth required attribute, rootColumnId.
            return new MappingEntry(
                mappingEntry.Attribute("uniqueId").Value,
                mappingEntry.Attribute("columnId").Value,
                mappingEntry.Attribute("value").Value,
                mappingEntry.Attribute("rootColumnId").Value);
        }
    }
}
