using System.Collections.Generic;

using Data.Enums;

namespace Data.Interfaces
{
    /// <summary>
    /// Represents a data cell repository interface
    /// </summary>
    public interface ITableCellsRepository
    {
        /// <summary>
        /// Gets all of the data cells in the repository
        /// </summary>
        IReadOnlyCollection<ITableDataCellItem> Items { get; }

        /// <summary>
        /// Gets a value indicating whether the repository is populated or otherwise
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Gets all of the added but not yet committed data cells in the repository
        /// </summary>
        IReadOnlyCollection<ITableDataCellItem> AddedButNotSavedItems { get; }

        /// <summary>
        /// Adds a cell to the repository
        /// </summary>
        /// <param name="cell"></param>
        void Add(ITableDataCellItem cell);

        /// <summary>
        /// Adds the specified cells to the repository
        /// </summary>
        /// <param name="cells"></param>
        void AddRange(IEnumerable<ITableDataCellItem> cells);

        /// <summary>
        /// Updates a cell in the repository
        /// </summary>
        /// <param name="cell"></param>
        void Update(ITableDataCellItem cell);

        /// <summary>
        /// Removes a cell from the repository    
        /// </summary>
        /// <param name="cell"></param>
        void Remove(ITableDataCellItem cell);

        /// <summary>
        /// Clears the cells data for the specified table from the repository
        /// Values stored in the adaptor configuration table are deleted as we are keeping the data in the two tables in sync.
        /// </summary>
        /// <param name="tableId"></param>
        void Clear(string tableId);

        /// <summary>
        /// Saves and committed the changes made.
        /// </summary>
        void SaveChanges();

        /// <summary>
        /// Gets a cell by the specified data tag anchor ref id
        /// </summary>
        /// <param name="anchorRef"></param>
        /// <returns></returns>
        ITableDataCellItem GetCellByAnchorRef(string anchorRef);

        /// <summary>
        /// Gets a cell by the specified data cell data
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="cellData"></param>
        /// <returns></returns>
        ITableDataCellItem GetCellByCellData(string tableId, ITableCellData cellData);

        /// <summary>
        /// Gets all of the data cells for the specified table
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        IReadOnlyCollection<ITableDataCellItem> GetCellsByTableId(string tableId);

        /// <summary>
        /// Gets all of the data cells that matches the specified data tag anchor ref ids
        /// </summary>
        /// <param name="anchorRefs"></param>
        /// <returns></returns>
        IReadOnlyCollection<ITableDataCellItem> GetCellsByAnchorRefs(IEnumerable<string> anchorRefs);

        /// <summary>
        /// Gets all of the data cells for a specific adaptor type
        /// </summary>
        /// <param name="adaptorType"></param>
        /// <returns></returns>
        IReadOnlyCollection<ITableDataCellItem> GetCellsByAdaptorType(string adaptorType);

        /// <summary>
        /// Gets all of the data cells that have the specified data type
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        IReadOnlyCollection<ITableDataCellItem> GetCellsByDataType(DataType dataType);

        /// <summary>
        /// Gets all of the data cells that have the specified cell data for the specified table
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="cellData"></param>
        /// <returns></returns>
        IReadOnlyCollection<ITableDataCellItem> GetCellsByCellData(string tableId, IEnumerable<ITableCellData> cellData);
    }
}
