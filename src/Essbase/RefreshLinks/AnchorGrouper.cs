/*
 * Turns tag anchors into RefreshLinksTable objects, pairing each anchor with its own Data as a
 * RefreshLinkItem. In DPM mode, anchors are grouped by TableReferenceId, and each group is looked
 * up in the tables document editor for its reference id, row and column counts, and code. The
 * resulting tables are then sorted by code. Otherwise all anchors go into one placeholder table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common.Extensions;

using Data;
using Data.Interfaces;

using Essbase.RefreshLinks.Models;

namespace Essbase.RefreshLinks
{
    internal sealed class AnchorGrouper : IAnchorGrouper
    {
        private readonly Func<ITablesDocumentEditor> _tablesDocumentEditorProvider;

        public AnchorGrouper(Func<ITablesDocumentEditor> tablesDocumentEditorProvider)
        {
            _tablesDocumentEditorProvider = tablesDocumentEditorProvider;
        }

        public IReadOnlyCollection<RefreshLinksTable> GroupByTables(IReadOnlyCollection<ITagAnchor> items, bool isDpm)
        {
            if (!isDpm)
            {
                return GroupNonDpmAnchors(items);
            }

            return GroupDpmAnchors(items);
        }

        private IReadOnlyCollection<RefreshLinksTable> GroupDpmAnchors(IEnumerable<ITagAnchor> items)
        {
            // The editor is obtained from the provider on each call rather than held in a field.
            var editor = _tablesDocumentEditorProvider();

            var tables = new List<RefreshLinksTable>();

            foreach (var tableReference in items.GroupBy(i => i.TableReferenceId))
            {
                var table = editor.GetTableById(tableReference.Key);
                // This Select is lazy, but the RefreshLinksTable constructor materializes it with
                // ToList when the table is built.
                var refreshItems = tableReference.Select(i => new RefreshLinkItem(i, i.Data));

                tables.Add(new RefreshLinksTable(refreshItems, table.Reference.ReferenceId, table.Definition.Rows, table.Definition.Columns, table.Definition.TableCode));
            }

            // Sorting uses the default string comparer on Code.
            return tables
                .OrderBy(t => t.Code)
                .ToReadOnly();
        }

        private static RefreshLinksTable[] GroupNonDpmAnchors(IEnumerable<ITagAnchor> items)
        {
            return new[] { RefreshLinksTable.CreateNonDpm(items.Select(i => new RefreshLinkItem(i, i.Data))) };
        }
    }
}
