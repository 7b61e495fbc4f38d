/*
 * Collects tags, anchors, data cells and a per-table map from cell reference code to anchor while
 * cells are processed concurrently, then writes them into the document in one pass. The Store
 * methods only add to thread-safe collections, and nothing reaches the document until
 * UpdateDocument runs. UpdateDocument saves tags, then anchors, then cells, and finally merges the
 * code-to-anchor map into the document's cache under the table code.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Common;
using Data;
using Data.Interfaces;
using EnsureThat;
using log4net;

namespace Tagging.TableDefinitionTagging
{
    internal sealed class DocumentCacheUpdater : IDocumentCacheUpdater
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DocumentCacheUpdater));

        private readonly IProducerConsumerCollection<ITagAnchor> _anchorCache = new ConcurrentBag<ITagAnchor>();
        private readonly IProducerConsumerCollection<IXbrlTag> _tagsCache = new ConcurrentBag<IXbrlTag>();
        private readonly IProducerConsumerCollection<TableDataCellItem> _tableDataCellsCache = new ConcurrentBag<TableDataCellItem>();
        /// <summary>
        /// Keeps the first anchor stored for each cell reference code; later anchors with the same
        /// code are dropped and logged.
        /// </summary>
        private readonly ConcurrentDictionary<string, ITagAnchor> _anchorsByCellReferenceCode = new ConcurrentDictionary<string, ITagAnchor>();
        private readonly ITableReference _tableReference;
        private readonly IRatDocument _document;

        public DocumentCacheUpdater(ITableReference tableReference, IRatDocument document)
        {
            Ensure.That(tableReference, nameof(tableReference)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();

            _tableReference = tableReference;
            _document = document;
        }

        public void StoreTag(IXbrlTag tag)
        {
            _tagsCache.TryAdd(tag);
        }

        public void StoreAnchor(ITagAnchor anchor)
        {
            _anchorCache.TryAdd(anchor);
        }

        /// <summary>
        /// The cell itself is always queued, even when its code is a duplicate; only the
        /// code-to-anchor entry is skipped.
        /// </summary>
        public void StoreDataCell(TableDataCellItem dataCell, ITagAnchor anchor)
        {
            _tableDataCellsCache.TryAdd(dataCell);

            if (!_anchorsByCellReferenceCode.TryAdd(dataCell.CellReferenceCode, anchor))
            {
                LogCellCodeDuplication(dataCell.CellReferenceCode);
            }
        }

        public void UpdateDocument()
        {
            UpdateDocumentTags();
            UpdateDocumentAnchors();
            UpdateDocumentCells();
        }

        /// <summary>
        /// Ids come from every anchor passed to StoreAnchor, in no set order, and are copied to a
        /// list so the caller gets a snapshot.
        /// </summary>
        public IEnumerable<string> GetUpdatedAnchorIds()
        {
            return _anchorCache.Select(anchor => anchor.Id).ToList();
        }

        private void UpdateDocumentTags()
        {
            _document.XbrlTags.AddRange(_tagsCache.ToList());
            _document.XbrlTags.SaveChanges();
        }

        private void UpdateDocumentAnchors()
        {
            _document.TagAnchors.AddRange(_anchorCache.ToList());
            _document.TagAnchors.SaveChanges();
        }

        private void UpdateDocumentCells()
        {
            UpdateDataCells();
            UpdateAnchorsByCellReferenceCode();
        }

        private void UpdateDataCells()
        {
            _document.TableCells.AddRange(_tableDataCellsCache.ToList());
            _document.TableCells.SaveChanges();
        }

        private void UpdateAnchorsByCellReferenceCode()
        {
            // A table seen for the first time gets this map as its entry. Otherwise each code is
            // added only if the document's entry lacks it, so codes already cached for the table
            // keep their earlier anchor and the clash is logged.
            if (!_document.TableCellReferenceCache.ContainsKey(_tableReference.TableCode))
            {
                _document.TableCellReferenceCache.Add(_tableReference.TableCode, _anchorsByCellReferenceCode);
            }
            else
            {
                foreach (var key in _anchorsByCellReferenceCode.Keys)
                {
                    if (!_document.TableCellReferenceCache[_tableReference.TableCode].ContainsKey(key))
                    {
                        _document.TableCellReferenceCache[_tableReference.TableCode].Add(key, _anchorsByCellReferenceCode[key]);
                    }
                    else
                    {
                        LogCellCodeDuplication(key);
                    }
                }
            }
        }

        private void LogCellCodeDuplication(string cellReferenceCode)
        {
            // The message names both the table code and the duplicated cell code, and it is
            // written at debug level only.
            var logMessage = $"Duplicate cell reference key detected! Table: {_tableReference.TableCode}, Key: {cellReferenceCode}";
            Log.DebugFormat(logMessage);
        }
    }
}
