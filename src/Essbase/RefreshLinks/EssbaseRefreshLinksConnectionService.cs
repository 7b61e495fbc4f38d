/*
 * Turns the adaptor items of a refresh run into one work unit per usable connection. Items are
 * grouped by the connection id stored in their data, and each id is looked up among the document's
 * connections. A match is converted into an Essbase connection through the factory. A group whose
 * connection is missing, not passing, or not passing after conversion has all its items marked
 * failed, gets error messages and adds its item count to the run's error total. The other groups
 * are split into tables and filing-indicator groups and returned as EssbaseConnectionInfo entries.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using DataAdaptors.Common.RefreshLinksService;
using Essbase.Properties;
using Essbase.RefreshLinks.Models;

namespace Essbase.RefreshLinks
{
  internal sealed class EssbaseRefreshLinksConnectionService : IEssbaseRefreshLinksConnectionService
  {
    private readonly IEssbaseDataConnectionFactory _connectionFactory;
    private readonly IItemTableGrouper _itemTableGrouper;
    private readonly IAnchorGrouper _anchorGrouper;
    /// <summary>
    /// Static auto-property initializers read these resource texts once, when the type is
    /// initialised; the failed-connection text is a format string that takes the connection name.
    /// </summary>
    private static string ConnectionNotFoundMessage { get; } = Resources.EssbaseDataAdaptorConnectionNotFoundMessage;
    private static string ConnectionFailedMessage { get; } = Resources.EssbaseDataAdaptorConnectionNotActiveMessage;

    public EssbaseRefreshLinksConnectionService(IEssbaseDataConnectionFactory connectionFactory,
      IItemTableGrouper itemTableGrouper,
      IAnchorGrouper anchorGrouper)
    {
      _connectionFactory = connectionFactory;
      _itemTableGrouper = itemTableGrouper;
      _anchorGrouper = anchorGrouper;
    }

    /// <summary>
    /// Returns one entry per connection that passes both checks, in the order GroupBy yields groups
    /// (by first appearance of each connection id); an empty item list gives an empty collection.
    /// </summary>
    public IReadOnlyCollection<EssbaseConnectionInfo> CreateConnectionInfos(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo)
    {
      List<EssbaseConnectionInfo> connectionInfos = new List<EssbaseConnectionInfo>();
      foreach (IGrouping<string, ITagAnchor> anchorsGroup in GroupItemsByConnection(refreshProcessInfo))
      {
        IGenericDataConnection connection = TryFindConnectionById(refreshProcessInfo.Document, anchorsGroup.Key);
        // The group is materialised once because the same items are marked, counted and stored in
        // the result.
        List<ITagAnchor> connectionItems = anchorsGroup.ToList();
        // The generic connection must pass here, and the converted Essbase connection must pass
        // again in IsConnectionValid before its items are grouped.
        if (connection == null || connection.Status != Common.Enums.DataAdaptorStatus.Pass)
        {
          ProcessFailedConnectionError(refreshProcessInfo, connection, connectionItems);
          continue;
        }

        EssbaseDataConnection essbaseConnection = CreateConnectionFromGeneric(connection);
        if (IsConnectionValid(essbaseConnection))
        {
          IReadOnlyList<RefreshLinksTableGroup> filingIndicatorGroups = GroupItems(connectionItems, refreshProcessInfo);
          connectionInfos.Add(new EssbaseConnectionInfo(essbaseConnection, connectionItems, filingIndicatorGroups));
        }
        else
        {
          RegisterConnectionError(refreshProcessInfo, essbaseConnection, connectionItems);
        }
      }
      return connectionInfos;
    }

    private static IEnumerable<IGrouping<string, ITagAnchor>> GroupItemsByConnection(
      RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo)
    {
      // Items that share a connection id land in one group; the grouping is deferred until
      // CreateConnectionInfos enumerates it.
      return refreshProcessInfo.AdaptorItems
        .GroupBy(item => GenericDataConnection.GetConnectionId(item.Data));
    }

    private static IGenericDataConnection TryFindConnectionById(IRatDocument document, string id)
    {
      // Returns the first connection with a matching UniqueId, or null when none matches, which
      // the caller reports as connection not found.
      return document.Connections.Items
        .FirstOrDefault(conn => conn.UniqueId == id);
    }

    /// <summary>
    /// Both branches fail every item and add the item count to the error total, but their messages
    /// differ: a missing connection yields one message per item, tied to that item's anchor, while
    /// an existing but non-passing connection yields one group-level message naming it. Example:
    /// three items on an unknown id give three messages and three errors; three items on an
    /// inactive connection give one message and three errors.
    /// </summary>
    private void ProcessFailedConnectionError(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, IGenericDataConnection connection,
      IReadOnlyCollection<ITagAnchor> connectionItems)
    {
      MarkItemsAsFailed(connectionItems);
      if (connection == null)
      {
        foreach (ITagAnchor item in connectionItems)
        {
          AddMessageItem(refreshProcessInfo, item, ConnectionNotFoundMessage);
        }
      }
      else
      {
        AddMessageItem(refreshProcessInfo, string.Format(ConnectionFailedMessage, connection.Name));
      }
      refreshProcessInfo.RegisterErrors(connectionItems.Count);
    }

    private EssbaseDataConnection CreateConnectionFromGeneric(IGenericDataConnection connection)
    {
      return _connectionFactory.FromGenericConnection(connection);
    }

    /// <summary>
    /// A null result from the factory counts as invalid, as does any status other than Pass.
    /// </summary>
    private static bool IsConnectionValid(EssbaseDataConnection connection)
    {
      if (connection == null)
      {
        return false;
      }
      return connection.Status == Common.Enums.DataAdaptorStatus.Pass;
    }

    /// <summary>
    /// Grouping runs in two stages: anchors are first gathered into tables, then the tables are
    /// grouped by filing indicator, and both stages receive the document's DPM flag.
    /// </summary>
    private IReadOnlyList<RefreshLinksTableGroup> GroupItems(IReadOnlyCollection<ITagAnchor> items, RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo)
    {
      bool isDpmDocument = refreshProcessInfo.Document.IsDPMDocument;
      IReadOnlyCollection<RefreshLinksTable> itemTables = _anchorGrouper.GroupByTables(items, isDpmDocument);
      return _itemTableGrouper.GroupByFilingIndicator(itemTables, isDpmDocument);
    }

    /// <summary>
    /// Used when the converted connection fails its check; like ProcessFailedConnectionError it
    /// fails every item and counts each as an error, but it adds a single message chosen from the
    /// connection state.
    /// </summary>
    private void RegisterConnectionError(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, EssbaseDataConnection connection,
      IReadOnlyCollection<ITagAnchor> items)
    {
      MarkItemsAsFailed(items);
      string message = GetConnectionErrorMessage(connection);
      AddMessageItem(refreshProcessInfo, message);
      refreshProcessInfo.RegisterErrors(items.Count);
    }

    private static void MarkItemsAsFailed(IEnumerable<ITagAnchor> items)
    {
      foreach (ITagAnchor item in items)
      {
        item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;
      }
    }

    private static string GetConnectionErrorMessage(EssbaseDataConnection connection)
    {
      // Any state other than closed is reported as a fingerprint mismatch; only a closed connection
      // gets the "not open" message.
      if (connection.ConnectionState != Enums.EssbaseConnectionState.ConnectionClosed)
      {
        return string.Format(Resources.EssbaseDataAdaptorFingerPrintMismatchMessage, connection.Name);
      }
      return string.Format(Resources.EssbaseDataAdaptorConnectionNotOpenMessage, connection.Name);
    }

    private void AddMessageItem(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, string message)
    {
      // A null anchor produces a message for the whole connection rather than for a single item.
      AddMessageItem(refreshProcessInfo, null, message);
    }

    private void AddMessageItem(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, ITagAnchor item, string message)
    {
      refreshProcessInfo.AddMessage(GetMessageItem(refreshProcessInfo, item, message));
    }

    private MessageItem GetMessageItem(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, ITagAnchor item, string message)
    {
      return refreshProcessInfo.Adaptor.GetMessageItem(refreshProcessInfo.Document, item, message);
    }
  }
}
