/*
 * Builds a new MappingTable of the same Type and copies TimeStamp as is. Columns, MappedData and
 * RootData are wrapped in new lists built from their Clone() results, and RootColumn is cloned and
 * cast back to MappingColumn.
 */
using System.Collections.Generic;
using Common;
using Common.Extensions;
using Data.Interfaces;
using EnsureThat;

namespace Data
{
    internal sealed class MappingTableFactory : IMappingTableFactory
    {
        #region IMappingTableFactory implementation

        public MappingTable Clone(MappingTable mappingTable)
        {
            EnsureThat.Ensure.That(mappingTable, nameof(mappingTable)).IsNotNull();

            return new MappingTable(mappingTable.Type)
            {
                TimeStamp = mappingTable.TimeStamp,
                Columns = new List<MappingColumn>(mappingTable.Columns.Clone()),
                MappedData = new List<MappingEntry>(mappingTable.MappedData.Clone()),
                RootColumn = (MappingColumn)mappingTable.RootColumn.Clone(),
                RootData = new List<DataEntry>(mappingTable.RootData.Clone())
            };
        }
        #endregion
    }
}
