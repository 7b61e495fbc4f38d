/*
 * Rebuilds a table group so that each item carries a mapped-value data object. The adaptor builds
 * that object from the item's own data, the document, the connection and the connection's mapping
 * finder. The group, each of its tables and each item are recreated in turn, with tables rebuilt
 * through WithItems and anchors kept unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using DataAdaptors.Common.RefreshLinksService;
using Essbase.RefreshLinks.Models;

namespace Essbase.RefreshLinks
{
  internal sealed class RefreshLinksCompleter : IRefreshLinksCompleter
  {
    /// <summary>
    /// The Select is deferred, so the per-table work runs when the sequence handed to the new group
    /// is enumerated.
    /// </summary>
    public RefreshLinksTableGroup CompleteItemTableGroup(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo,
      EssbaseConnectionInfo connectionInfo, RefreshLinksTableGroup tableGroup)
    {
      IEnumerable<RefreshLinksTable> tables = tableGroup.Tables
        .Select(itemTable => CompleteItemTable(refreshProcessInfo, connectionInfo, itemTable));
      return new RefreshLinksTableGroup(tables);
    }

    private RefreshLinksTable CompleteItemTable(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo,
      EssbaseConnectionInfo connectionInfo, RefreshLinksTable refreshLinksTable)
    {
      return refreshLinksTable.WithItems(GetCompleteItems(refreshProcessInfo, connectionInfo, refreshLinksTable));
    }

    private IEnumerable<RefreshLinkItem> GetCompleteItems(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo,
      EssbaseConnectionInfo connectionInfo, RefreshLinksTable refreshLinksTable)
    {
      // Items are mapped in parallel with PLINQ, and with no AsOrdered the completed items are not
      // guaranteed to keep their input order.
      return refreshLinksTable.Items.AsParallel()
        .Select(item => new RefreshLinkItem(item.Anchor,
          CreateCompleteDataObject(refreshProcessInfo, connectionInfo, item.Anchor)));
    }

    private IGenericDataObject CreateCompleteDataObject(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo,
      EssbaseConnectionInfo connectionInfo, ITagAnchor item)
    {
      return refreshProcessInfo.Adaptor.GetMappedValueDataObject(item.Data, refreshProcessInfo.Document,
        connectionInfo.Connection, connectionInfo.MappingFinder);
    }
  }
}
