/*
 * Maintains mapping tables keyed by MappingIdentifierType, each with columns that include a root
 * column, and rows that pair source values with mapped values. Tables are loaded from and restored
 * into an IRatDocument, edited column by column, saved as DataRowViewModel rows, and checked for
 * duplicates and existing values.
 */
using System.Collections.Generic;
using Data;

namespace Services.Contracts.Mapping
{
    public interface IMappingService
    {
        /// <summary>
        /// Returns a bool for success, and takes both the column id and the root column id with the
        /// old and new value.
        /// </summary>
        bool SetMappedValue(MappingIdentifierType type, string columnId, string rootCoulmnId, string value, string newValue);
        string GetMappedValue(MappingIdentifierType type, string columnId, string value, bool useUniqueId);
        IEnumerable<DataRowViewModel> GetMappingTableData(MappingIdentifierType type);
        void SaveMappingTable(MappingIdentifierType type, IEnumerable<DataRowViewModel> tableRows);
        void AddMappingTableColumn(MappingIdentifierType type, string columnId, string headerText);
        /// <summary>
        /// The shorter overload above omits isDeletable; IsColumnDeletable reads the flag back.
        /// </summary>
        void AddMappingTableColumn(MappingIdentifierType type, string columnId, string headerText, bool isDeletable);
        void RemoveMappingTableColumn(MappingIdentifierType type, string columnId);

        /// <summary>
        /// Both methods take the document that the mapping tables belong to.
        /// </summary>
        void LoadMappingTableData(IRatDocument document);

        void RestoreMappingTables(IRatDocument document);

        IEnumerable<MappingTable> GetMappingTables();
        bool IsColumnDeletable(MappingIdentifierType mappingIdentifierType, string columnId);
        /// <summary>
        /// Duplicate checks at three levels: the whole table, a unique row id, and the current
        /// column.
        /// </summary>
        bool CheckForDuplicates(MappingIdentifierType mappingIdentifierType, string newValueToInsert);
        bool IsSameUniqueValueExists(MappingIdentifierType mappingIdentifierType, string uniqueRowId, string uniqueIdForColumn);
        bool CheckValueAlreadyExistsInTheCurrentColumn(MappingIdentifierType tableType, string value);
        void UpdateColumnHeaders(IRatDocument document);

        /// <summary>
        /// Root column helpers: find a mapped value's unique id, add a value to the root column and
        /// return a string, and link a mapped value to a connection column and a root entry.
        /// </summary>
        string GetMappedValueUniqueIdOfRootColumn(MappingIdentifierType mappingIdentifierType, string mappedVal);

        string AddMappedValueToRootColumn(string mappedVal, MappingIdentifierType mappingIdentifierType);

        void AddMappedData(string connectionColumnID, string rootColumnEntryID, string mappedValueToAdd, MappingIdentifierType mappingIdentifierType);

        MappingTable GetMappingTable(MappingIdentifierType mappingIdentifierType);
    }
}
