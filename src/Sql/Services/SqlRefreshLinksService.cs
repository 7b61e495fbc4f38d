/*
 * Refreshes linked cell values in a document from SQL connections. RefreshLinksValues goes through
 * the connection groups built from the process state and reports connections whose status is not
 * Pass. For each usable connection it builds one chunk, whose groups pair each table's anchors
 * with the SQL context id and that table's SQL mapping, if it has one. A chunk runs on a task that
 * the loop waits on, so chunks run one after another. Read values are applied to clones of the
 * anchors' data, null values mark items as failed, and an interrupted connection ends the chunk
 * and reports the items left over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Enums;
using Common.Extensions;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.Exceptions;
using DataAdaptors.Common.RefreshLinksService;
using Data;
using Data.Extensions;
using Data.Interfaces;
using EnsureThat;
using Prism.Logging;
using Sql.Models;
using Sql.Properties;
using SuccincT.Options;
// ReSharper disable UseObjectOrCollectionInitializer

namespace Sql.Services
{
    internal sealed class SqlRefreshLinksService : RefreshLinksServiceBase<SqlDataAdaptor, SqlDataConnection>, ISqlRefreshLinksService
    {
        private readonly ITablesDocumentEditor _tablesDocumentEditor;
        private readonly ISqlDataConnectionFactory _sqlDataConnectionFactory;
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly ISqlImportService _sqlImportService;
        private readonly ISqlFixedTableService _sqlFixedTableService;
        private readonly ISqlTableMapper _sqlTableMapper;

        /// <summary>
        /// These message texts come from resources and reach the base class through the overrides.
        /// </summary>
        protected override string RefreshLinksValuesProgressMessage { get; } = Resources.RefreshLinksValuesProgressMessage;
        protected override string NullValueErrorMessage { get; } = Resources.SqlDataAdaptorNullValueMessage;
        protected override string FetchingValueErrorMessage { get; } = Resources.SqlDataAdaptorErrorOnFetchingValueMessage;
        protected override string RefreshValuesSuccessMessage { get; } = Resources.SqlRefreshLinksValuesSuccessMessage;
        protected override string RefreshValuesNotSuccessMessage { get; } = Resources.SqlRefreshLinksValuesNotSuccessMessage;
        protected override string ConnectionNotFoundMessage { get; } = Resources.SqlDataAdaptorConnectionNotFoundMessage;
        protected override string ConnectionFailedMessage { get; } = Resources.SqlConnectionIsNotAvailable;

        public SqlRefreshLinksService(
            ITablesDocumentEditor tablesDocumentEditor, ILoggerFacade logger, 
            ISqlDataConnectionFactory sqlDataConnectionFactory, IGenericDataObjectFactory genericDataObjectFactory, ISqlImportService sqlImportService, 
            ISqlFixedTableService sqlFixedTableService, ISqlTableMapper sqlTableMapper) :
            base(logger)
        {
            Ensure.That(tablesDocumentEditor, nameof(tablesDocumentEditor)).IsNotNull();
            Ensure.That(sqlDataConnectionFactory, nameof(sqlDataConnectionFactory)).IsNotNull();
            Ensure.That(genericDataObjectFactory, nameof(genericDataObjectFactory)).IsNotNull();
            Ensure.That(sqlImportService, nameof(sqlImportService)).IsNotNull();

            _tablesDocumentEditor = tablesDocumentEditor;
            _sqlDataConnectionFactory = sqlDataConnectionFactory;
            _genericDataObjectFactory = genericDataObjectFactory;
            _sqlImportService = sqlImportService;
            _sqlFixedTableService = sqlFixedTableService;
            _sqlTableMapper = sqlTableMapper;
        }

        public override IEnumerable<RefreshLinksActionItem> RefreshLinksValues(SqlDataAdaptor? adaptor, IRatDocument document,
            RefreshLinksStatusItem statusItem, IEnumerable<string>? anchorIdsToRefresh)
        {
            // Puts the arguments into one process state object, which every later step reads and
            // updates; adaptor is passed on as non-null.
            var refreshProcessInfo = CreateRefreshProcessInfo(adaptor!, document, statusItem, anchorIdsToRefresh);
            // Running count of handled items across chunks. It is passed by ref into the task and
            // raised with Interlocked.Add.
            var itemCounter = 0;

            foreach (var connectionInfo in CreateConnectionInfos(refreshProcessInfo))
            {
                if (!IsConnectionValid(connectionInfo.Connection))
                {
                    // The error is registered with the connection's full item count, and no chunk
                    // is built for that connection.
                    RegisterConnectionError(refreshProcessInfo, connectionInfo, connectionInfo.Connection!, connectionInfo.Items.Count);
                    continue;
                }

                foreach (var chunkInfo in CreateChunkInfos(connectionInfo, refreshProcessInfo))
                {
                    // Each chunk runs on a thread-pool task, but WaitAll blocks until it ends, so
                    // the next chunk starts only after it and chunks never overlap.
                    Task.WaitAll(
                        Task.Run(() => TryProcessChunk(refreshProcessInfo, connectionInfo, chunkInfo, ref itemCounter))
                    );
                }
            }

            // If the adaptor has no items, the status is set to done at 100 percent here;
            // otherwise a summary message is added instead.
            if (refreshProcessInfo.AdaptorItems!.Any())
            {
                AddSummaryMessage(refreshProcessInfo);
            }
            else
            {
                statusItem.PercentageComplete = 100;
                statusItem.Status = RefreshLinksStatus.Done;
            }

            SendMessages(refreshProcessInfo);

            return refreshProcessInfo.ActionItems;
        }

        /// <summary>
        /// A null connection, or any status other than Pass, counts as unusable.
        /// </summary>
        private bool IsConnectionValid(SqlDataConnection? connection)
        {
            if (connection is null)
            {
                return false;
            }

            return connection.Status == DataAdaptorStatus.Pass;
        }

        /// <summary>
        /// Builds exactly one chunk, holding one group per table among the connection's anchors. It
        /// looks up the SQL context and its tables, then maps the document tables to them. If the
        /// context is not found, a warning with the exception text is added, and every group gets
        /// an empty context id and no mapping, so its values later come back as empty strings.
        /// </summary>
        private IReadOnlyCollection<SqlChunk> CreateChunkInfos(ConnectionInfo<SqlDataConnection> connectionInfo, 
            RefreshProcessInfo<SqlDataAdaptor> refreshProcessInfo)
        {
            var chunkItemGroups = new List<SqlChunkItemGroup>();

            // The set drops duplicate anchors before grouping, judged by ITagAnchor's equality.
            var itemsSet = new HashSet<ITagAnchor>(connectionInfo.Items);

            try
            {
                var contextId = _sqlImportService.FindContext(connectionInfo.Connection!);
                var sqlTables = _sqlImportService.FindTables(connectionInfo.Connection!, contextId);
                var sqlTableMappings = _sqlTableMapper.Map(_tablesDocumentEditor.Tables, sqlTables);

                foreach (var (table, items) in GroupItems(refreshProcessInfo.Document, itemsSet))
                {
                    // Matching is by reference, so the mapping must hold the same table editor
                    // instance that GetTableById returned.
                    var tableMapping = sqlTableMappings.TryFirst(m => ReferenceEquals(m.DpmTable, table));

                    // An unmapped table still gets a group, with None as its mapping, after a
                    // warning that names the database, the table and the context id.
                    if (!tableMapping.HasValue)
                    {
                        refreshProcessInfo.AddMessage(new MessageItem
                        {
                            Status = MessageItemStatusEnum.Warning,
                            Date = DateTime.Now,
                            Category = MessageCategoryType.DataAdaptorRefresh,
                            Table = table.Reference.GetTableName(),
                            Message = string.Format(Resources.SqlTableHasNoCellsWarning, connectionInfo.Connection!.Database, table.Reference.Name, contextId!)
                        });
                    }

                    chunkItemGroups.Add(new SqlChunkItemGroup(items, contextId, tableMapping));
                }
            }
            catch (SqlContextNotFoundException e)
            {
                refreshProcessInfo.AddMessage(new MessageItem
                {
                    Status = MessageItemStatusEnum.Warning,
                    Date = DateTime.Now,
                    Category = MessageCategoryType.DataAdaptorRefresh,
                    Message = e.Message
                });

                // GroupItems is an iterator, so this call starts grouping again from the
                // beginning, even if the try block stopped partway.
                foreach (var (_, items) in GroupItems(refreshProcessInfo.Document, itemsSet))
                {
                    chunkItemGroups.Add(new SqlChunkItemGroup(items, string.Empty, Option<SqlTableMapping>.None()));
                }
            }

            return new[]
            {
                new SqlChunk(chunkItemGroups)
            };
        }

        /// <summary>
        /// Groups anchors by table reference id and yields, for each group, the table editor and
        /// the document cells found for those anchor ids. It is lazy, so nothing runs until it is
        /// enumerated.
        /// </summary>
        private IEnumerable<(ITableEditor Table, IReadOnlyCollection<ITableDataCellItem> Items)> GroupItems(IRatDocument document, ISet<ITagAnchor> items)
        {
            foreach (var tableItems in items.GroupBy(i => i.TableReferenceId))
            {
                var table = _tablesDocumentEditor.GetTableById(tableItems.Key);
                var data = document.TableCells.GetCellsByAnchorRefs(tableItems.Select(i => i.Id));
                yield return (table, data);
            }
        }

        /// <summary>
        /// Processes the chunk's groups in order. After each group, the shared counter rises by the
        /// group's item count, the status message is built from that counter minus failed items and
        /// the total, and progress is reported. When the connection is interrupted, the items from
        /// GetRemainingItems for this group go to ProcessInterruptedConnectionError and no later
        /// group is read.
        /// </summary>
        private void TryProcessChunk(RefreshProcessInfo<SqlDataAdaptor> refreshProcessInfo, ConnectionInfo<SqlDataConnection> connectionInfo,
            SqlChunk chunkInfo, ref int itemCounter)
        {
            if (!InitializeConnection(refreshProcessInfo, connectionInfo, chunkInfo))
            {
                return;
            }

            foreach (var group in chunkInfo.Groups!)
            {
                try
                {
                    var refreshedItemsCount = TryProcessItems(refreshProcessInfo, connectionInfo, chunkInfo, group, group.Items!);

                    Interlocked.Add(ref itemCounter, group.ItemCount);
                    // Example: after groups of 20 and 10 items with 5 failed, GetStatusMessage
                    // receives 25 and the total item count.
                    refreshProcessInfo.StatusItem.StatusMessage = GetStatusMessage(itemCounter - connectionInfo.FailedItems!.Count,
                        refreshProcessInfo.TotalItems);

                    ReportProgress(refreshProcessInfo, connectionInfo.FailedItems.Count + refreshedItemsCount);
                }
                catch (ConnectionInterruptedException e)
                {
                    var nonProcessedItems = chunkInfo.GetRemainingItems(group);

                    ProcessInterruptedConnectionError(refreshProcessInfo, connectionInfo, ref itemCounter, nonProcessedItems, e);
                    return;
                }
            }
        }

        private bool InitializeConnection(RefreshProcessInfo<SqlDataAdaptor> refreshProcessInfo, ConnectionInfo<SqlDataConnection> connectionInfo, 
            SqlChunk chunkInfo)
        {
            // The chunk takes the connection's connection so that ReadInvariantCultureValues reads
            // through it; its status is checked once more before any read.
            chunkInfo.Connection = connectionInfo.Connection;

            if (IsConnectionValid(chunkInfo.Connection))
            {
                return true;
            }

            RegisterConnectionError(refreshProcessInfo, connectionInfo, chunkInfo.Connection!, chunkInfo.ItemCount);

            return false;
        }

        /// <summary>
        /// Reads one value per anchor and matches values to items by position. Each non-null value
        /// is applied to the item's clone through SetReadValue. Each null lowers the count and adds
        /// the item to the connection's failed items. Example: 10 items with 3 nulls return 7.
        /// Errors recognized as interruptions are rethrown as ConnectionInterruptedException so the
        /// caller stops the chunk; any other error registers a fetch error for all items and
        /// returns 0.
        /// </summary>
        private int TryProcessItems(RefreshProcessInfo<SqlDataAdaptor> refreshProcessInfo, ConnectionInfo<SqlDataConnection> connectionInfo,
            SqlChunk chunk, SqlChunkItemGroup group, IReadOnlyList<ITagAnchor> items)
        {
            try
            {
                // Clones are made first, and each ItemInfo holds the original anchor, its clone
                // and its position in the list.
                var itemInfos = GetCopies(items);
                var invariantCultureValues = ReadInvariantCultureValues(chunk, group);
                var itemsCount = items.Count;

                for (var i = 0; i < invariantCultureValues.Count; i++)
                {
                    var readValue = invariantCultureValues[i];
                    var itemInfo = itemInfos[i];

                    if (!(readValue is null))
                    {
                        SetReadValue(refreshProcessInfo, connectionInfo, itemInfo, readValue!);
                    }
                    else
                    {
                        itemsCount--;
                        connectionInfo.AddFailedItem(itemInfo);
                    }
                }

                return itemsCount;
            }
            catch (Exception e)
            {
                if (IsConnectionInterruptedException(e))
                {
                    throw new ConnectionInterruptedException(e.Message, e);
                }

                RegisterFetchValueErrors(refreshProcessInfo, connectionInfo, items, e);
            }

            return 0;
        }

        private IReadOnlyList<ItemInfo> GetCopies(IReadOnlyList<ITagAnchor> items)
        {
            var result = new List<ItemInfo>();

            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var itemCopy = CreateCopy(item);

                result.Add(new ItemInfo(item, itemCopy, i));
            }

            return result;
        }

        private IGenericDataObject CreateCopy(ITagAnchor item)
        {
            return _genericDataObjectFactory.Clone(item.Data);
        }

        /// <summary>
        /// Without a table mapping, one empty string is returned per item, so these items get a
        /// non-null value and are not counted as failed. With a mapping, the values come from the
        /// fixed table service using the chunk's connection, the group's context id and the
        /// mapping.
        /// </summary>
        private IReadOnlyList<object?> ReadInvariantCultureValues(SqlChunk chunk, SqlChunkItemGroup group)
        {
            if (!group.TableMapping.Match(out var tableMapping))
            {
                return Enumerable.Repeat(string.Empty, group.ItemCount).ToList();
            }

            var context = new SqlFixedTableImportContext(chunk.Connection!, group.ContextId, tableMapping);
            return _sqlFixedTableService.GetValues(context, group.Items!);
        }

        protected override RefreshLinksActionItem CreateRefreshLinksItem(SqlDataAdaptor adaptor, ITagAnchor item,
            IGenericDataObject readValueDataObject, IRatDocument document)
        {
            return adaptor.TryCreateRefreshLinksItem(item, readValueDataObject, document);
        }

        protected override IGenericDataObject GetReadValueDataObject(RefreshProcessInfo<SqlDataAdaptor> refreshProcessInfo,
            ITagAnchor item, string stringReadValue)
        {
            return refreshProcessInfo.Adaptor.TryGetReadValueDataObject(stringReadValue, item, refreshProcessInfo.Document);
        }

        /// <summary>
        /// Null stays null; any other value uses its own ToString.
        /// </summary>
        protected override string? ReadValueToString(object? readValue)
        {
            if (readValue is not null)
            {
                return readValue.ToString();
            }

            return null;
        }

        /// <summary>
        /// The same resource message is returned for every connection, and the argument is not
        /// read.
        /// </summary>
        protected override string GetConnectionErrorMessage(SqlDataConnection connection)
        {
            return Resources.SqlDataAdaptorConnectionNotActiveMessage;
        }

        /// <summary>
        /// An existing SQL connection is reused; any other generic connection is copied into a new
        /// one.
        /// </summary>
        protected override SqlDataConnection CreateConnectionFromGeneric(IGenericDataConnection connection)
        {
            return _sqlDataConnectionFactory.FromGenericConnection(connection);
        }
    }
}
