/*
 * Memoizes cell lookups in front of the search service, keyed by the reference's display name
 * string. On a miss it calls the service and stores whatever comes back, so later lookups with
 * that display name skip the service; the document argument is not part of the key.
 */
using EnsureThat;
using Data;
using Validation.Taxonomy.DpmValidationRule;
using System.Collections.Concurrent;

namespace Validation.Taxonomy
{
    internal sealed class TableCellSearchCache : ITableCellSearchCache
    {
        private readonly ITableCellSearchService _tableCellSearchService;
        private readonly ConcurrentDictionary<string, TableCell> _cellsByTableCellCode;

        public TableCellSearchCache(ITableCellSearchService tableCellSearchService)
        {
            Ensure.That(tableCellSearchService).IsNotNull();
            _tableCellSearchService = tableCellSearchService;
            _cellsByTableCellCode = new ConcurrentDictionary<string, TableCell>();
        }

        public TableCell FindCellByTableCellCode(ITableCellReference cellReference, IRatDocument document)
        {
            Ensure.That(cellReference).IsNotNull();
            Ensure.That(document).IsNotNull();

            if (_cellsByTableCellCode.TryGetValue(cellReference.ToDisplayNameString(), out TableCell cell))
                return cell;

            cell = _tableCellSearchService.FindCellByTableCellCode(cellReference, document);
            // If two threads miss together, both query the service and TryAdd keeps the first
            // stored result, while each caller returns its own.
            _cellsByTableCellCode.TryAdd(cellReference.ToDisplayNameString(), cell);
            return cell;
        }
    }
}
