using System.Collections.Generic;
using Data.Interfaces;

namespace Data
{
    /// <summary>
    /// Container of tables, their cells and references.
    /// </summary>
    public interface ITablesContainer
    {
        /// <summary>
        /// Construct any possible table data data
        /// </summary>
        /// <remarks>
        /// This data is used a caches to bypass some LINQ queries based in
        /// performance issues
        /// To call only once when loading the document or construct the data
        /// when adding new items or modifying.
        /// </remarks>
        void ConstructTableCache();

        /// <summary>
        /// Cache keyed twice by string to find anchors without LINQ scans; filled by
        /// ConstructTableCache and kept current when items change.
        /// </summary>
        IDictionary<string, IDictionary<string, ITagAnchor>> TableCellReferenceCache { get; }

        ITableCellsRepository TableCells { get; }

        ITableReferencesRepository TableReferences { get; }
        
        /// <summary>
        /// removeDataOnly keeps the table reference and clears its data.
        /// </summary>
        void RemoveTable(string tableReferenceId, bool removeDataOnly = false);

        IEnumerable<ITypedDomainItem> GetTypedDomainItemsByTable(string tableId);

        /// <summary>
        /// Returns the table code for the anchor's table.
        /// </summary>
        string GetTableCodeForAnchorId(string anchorId);

        IReadOnlyCollection<IXbrlTag> TypedDimensionTableTags { get; }

    }
}
