/*
 * Keeps table cells in memory on top of the base repository's item collection. The constructor
 * builds five indices once, so cells can be found by table, anchor reference, adaptor type, data
 * type, or by a (table, cell data id) pair without scanning. Add, update and remove only schedule
 * changes through the base class, and SaveChanges passes control to the base class's SaveChanges.
 * Reads go through the base's GetItemSafely and GetItemsSafely, and most query methods return null
 * or an empty read-only collection for blank keys or null arguments instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data.Interfaces;
using EnsureThat;

namespace Data
{
    public sealed class InMemoryTableCellsRepository : DocumentDataRepositoryBase<ITableDataCellItem>, ITableCellsRepository
    {
        /// <summary>
        /// The index ids are static and freshly generated, so every instance shares them; they only
        /// need to be distinct keys into the item collection.
        /// </summary>
        private static readonly Guid CellsByTableIdIndexId = Guid.NewGuid();
        private static readonly Guid CellsAnchorRefIdIndexId = Guid.NewGuid();
        private static readonly Guid CellsByAdaptorTypeIndexId = Guid.NewGuid();
        private static readonly Guid CellsByDataTypeIndexId = Guid.NewGuid();
        private static readonly Guid CellsByCellDataIndexId = Guid.NewGuid();
        
        public InMemoryTableCellsRepository()
        {
            CreateIndices();
        }

        private void CreateIndices()
        {
            // Lookup indices allow many cells per key, which lets all cells of one table be
            // fetched together.
            ItemCollection.CreateIndex(CellsByTableIdIndexId,
                cell => cell.TableReferenceId, Common.Collections.ObjectIndexType.Lookup);
            
            // Dictionary index: one cell per TagIdRef, so GetCellByAnchorRef returns a single
            // cell.
            ItemCollection.CreateIndex(CellsAnchorRefIdIndexId,
                cell => cell.TagIdRef, Common.Collections.ObjectIndexType.Dictionary);

            // A cell with no anchor gets a null key here, and GetCellsByAdaptorType rejects blank
            // adaptor types, so such cells are never returned by it.
            ItemCollection.CreateIndex(CellsByAdaptorTypeIndexId,
                cell => cell.Anchor?.Data.AdaptorType, Common.Collections.ObjectIndexType.Lookup);

            ItemCollection.CreateIndex(CellsByDataTypeIndexId,
                cell => cell.DataType, Common.Collections.ObjectIndexType.Lookup);
                
            // The key pairs the table id with the cell data's UniqueId, so the same UniqueId in
            // two tables gives two keys, e.g. ("T1", 7) and ("T2", 7). Tuple equality is by value,
            // so the new tuple built in GetCellByCellData finds the entry. Cells without CellData
            // get a null key.
            ItemCollection.CreateIndex(CellsByCellDataIndexId,
                cell => cell.CellData == null ? null : new Tuple<string, long>(cell.TableReferenceId, cell.CellData.UniqueId), 
                Common.Collections.ObjectIndexType.Dictionary);
        }

        public IReadOnlyCollection<ITableDataCellItem> Items => GetItemsSafely();

        public bool IsEmpty => ItemCollection.IsEmpty;

        public void Add(ITableDataCellItem cell)
        {
            ScheduleAdd(cell);
        }

        public void AddRange(IEnumerable<ITableDataCellItem> cells)
        {
            ScheduleAdd(cells);
        }

        public void Update(ITableDataCellItem cell)
        {
            ScheduleUpdate(cell);
        }

        public void Remove(ITableDataCellItem cell)
        {
            ScheduleRemove(cell);
        }

        public void Clear(string tableId)
        {
            // A blank table id does nothing rather than clearing every cell.
            if (string.IsNullOrWhiteSpace(tableId))
            {
                return;
            }
            
            // Reads the index directly and schedules the whole result for removal as one batch.
            var itemsToRemove = ItemCollection.GetItems(CellsByTableIdIndexId, tableId);
            
            ScheduleRemove(itemsToRemove);
        }
        
        public void SaveChanges()
        {
            base.SaveChanges();
        }
        
        public ITableDataCellItem GetCellByAnchorRef(string anchorRef)
        {
            return string.IsNullOrWhiteSpace(anchorRef) ? null : GetItemSafely(CellsAnchorRefIdIndexId, anchorRef);
        }

        public ITableDataCellItem GetCellByCellData(string tableId, ITableCellData cellData)
        {
            // Builds the same (tableId, UniqueId) tuple shape that the index uses as its key.
            return string.IsNullOrWhiteSpace(tableId) || cellData == null ? null : GetItemSafely(CellsByCellDataIndexId, new Tuple<string, long>(tableId, cellData.UniqueId));
        }
        
        public IReadOnlyCollection<ITableDataCellItem> GetCellsByTableId(string tableId)
        {
            return string.IsNullOrWhiteSpace(tableId) 
                ? Enumerable.Empty<ITableDataCellItem>().ToReadOnly() 
                : GetItemsSafely(CellsByTableIdIndexId, tableId);
        }

        public IReadOnlyCollection<ITableDataCellItem> GetCellsByAnchorRefs(IEnumerable<string> anchorRefs)
        {
            // Looks up each reference on its own; blank or unknown references give null and are
            // dropped, so the result can be shorter than the input. Null input gives an empty
            // collection.
            return anchorRefs?.Select(GetCellByAnchorRef).Where(c => c != null).ToReadOnly() ??
                   Enumerable.Empty<ITableDataCellItem>().ToReadOnly();
        }

        public IReadOnlyCollection<ITableDataCellItem> GetCellsByAdaptorType(string adaptorType)
        {
            return string.IsNullOrWhiteSpace(adaptorType) ? Enumerable.Empty<ITableDataCellItem>().ToReadOnly() : GetItemsSafely(CellsByAdaptorTypeIndexId, adaptorType);
        }

        public IReadOnlyCollection<ITableDataCellItem> GetCellsByDataType(Enums.DataType dataType)
        {
            // No guard is needed here because any enum value is a valid key.
            return GetItemsSafely(CellsByDataTypeIndexId, dataType);
        }
        
        public IReadOnlyCollection<ITableDataCellItem> GetCellsByCellData(string tableId, IEnumerable<ITableCellData> cellData)
        {
            // This check uses IsNullOrEmpty, so a whitespace table id gets through, but each
            // per-item GetCellByCellData rejects it, so the result is still empty.
            return string.IsNullOrEmpty(tableId) || cellData == null ? 
                Enumerable.Empty<ITableDataCellItem>().ToReadOnly() : cellData.Select(cd => GetCellByCellData(tableId, cd)).Where(c => c != null).ToReadOnly();
        }
    }
}
