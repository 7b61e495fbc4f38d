/*
 * Declares storing tags, anchors and data cells, a document update step, and retrieval of the
 * updated anchor ids.
 */
namespace Tagging.TableDefinitionTagging
{
    using System.Collections.Generic;

    using Data;

    internal interface IDocumentCacheUpdater
    {
        void StoreTag(IXbrlTag tag);

        void StoreAnchor(ITagAnchor anchor);

        void StoreDataCell(TableDataCellItem dataCell, ITagAnchor anchor);

        void UpdateDocument();

        IEnumerable<string> GetUpdatedAnchorIds();
    }
}
