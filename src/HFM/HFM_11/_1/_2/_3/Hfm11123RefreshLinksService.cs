/*
 * Refreshes the values of a document's tag anchors that belong to this adaptor by reading cells
 * from HFM connections. Anchors are grouped by their configured connection id. Groups whose
 * connection is missing, not passing, closed or mismatched are marked failed and reported. Each
 * other group is split into chunks processed in parallel tasks, each on its own connection object,
 * reading cells in batches. Cells that come back null are retried one by one on the group's
 * connection after all chunk tasks finish. Errors update the shared status item, and the collected
 * messages are raised as a single event before the action items are returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Common.Events;
using Data;
using Data.Events;
using HFM.Data.Exceptions;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using HFM.BaseClasses;
using HFM.DataConnections;
using HFM.Helpers;
using HFM.Properties;
using Prism.Logging;

namespace HFM.HFM_11._1._2._3
{
    internal partial class Hfm11123RefreshLinksService : IHfm11123RefreshLinksService
    {
        /// <summary>
        /// Number of cells fetched in one batched read call per chunk.
        /// </summary>
        private const int CellGroupSize = 25;
        private readonly ILoggerFacade _logger;

        public Hfm11123RefreshLinksService(ILoggerFacade loggerFacade)
        {
            Ensure.That(loggerFacade, "loggerFacade").IsNotNull();
            _logger = loggerFacade;
        }

        public IEnumerable<RefreshLinksActionItem> RefreshLinksValues(HFM_11_1_2_3_DataAdaptor adaptor,
            IRatDocument document, RefreshLinksStatusItem statusItem, IEnumerable<string> anchorIdsToRefresh)
        {
            var refreshProcessInfo = CreateRefreshProcessInfo(adaptor, document, statusItem, anchorIdsToRefresh);

            // Shared by every chunk task of every connection. Chunk tasks update it with
            // Interlocked, while the retry pass adjusts it only after Task.WaitAll has returned.
            var itemCounter = 0;
            foreach (var connectionInfo in CreateConnectionInfos(refreshProcessInfo))
            {
                if (!IsConnectionValid(connectionInfo.Connection))
                {
                    RegisterConnectionError(refreshProcessInfo, connectionInfo, connectionInfo.Connection, connectionInfo.Items.Count);
                    continue;
                }

                // A ConnectionInterruptedException thrown inside a chunk surfaces here as an
                // AggregateException. That ends the whole refresh before the retry pass, message
                // sending and the return.
                Task.WaitAll(CreateChunkInfos(connectionInfo)
                    .Select(chunkInfo => Task.Run(() =>
                    {
                        TryProcessChunk(refreshProcessInfo, connectionInfo, chunkInfo, ref itemCounter);
                    })).ToArray());

                // Runs only after every chunk task of this connection has finished, so the
                // failed-item bag is no longer being written to.
                RetryProcessFailedItems(refreshProcessInfo, connectionInfo, ref itemCounter);
            }

            // With no anchors to refresh, the status is completed directly; otherwise a summary
            // message is added.
            if (refreshProcessInfo.AdaptorItems.Any())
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

        private RefreshProcessInfo CreateRefreshProcessInfo(HFM_11_1_2_3_DataAdaptor adaptor, IRatDocument document,
            RefreshLinksStatusItem statusItem, IEnumerable<string> anchorIdsToRefresh)
        {
            // A null id list means every anchor of this adaptor type; a non-null list, even an
            // empty one, goes through the filtered lookup.
            var adaptorDataObjects = anchorIdsToRefresh == null ? GetAdaptorDataObjectsAll(adaptor, document) :
                GetAdaptorDataObjectsByIds(adaptor, document, anchorIdsToRefresh);

            return new RefreshProcessInfo(adaptor, document, statusItem, adaptorDataObjects,
                GetProgressValueUpdateInterval(adaptorDataObjects.Count));
        }

        private IReadOnlyCollection<ITagAnchor> GetAdaptorDataObjectsAll(HFM_11_1_2_3_DataAdaptor adaptor, IRatDocument document)
        {
            return document.TagAnchors.GetAnchorsByAdaptorType(adaptor.GetType().FullName);
        }

        private IReadOnlyCollection<ITagAnchor> GetAdaptorDataObjectsByIds(HFM_11_1_2_3_DataAdaptor adaptor, IRatDocument document, IEnumerable<string> anchorIdsToRefresh)
        {
            return document.TagAnchors.GetAnchorsByAdaptorType(adaptor.GetType().FullName, anchorIdsToRefresh);
        }

        /// <summary>
        /// Integer division in both branches. Examples: 0 items gives 100, 40 items gives 100/40 =
        /// 2, 250 items gives 250/100 = 2, and 150 items gives 1.
        /// </summary>
        private static int GetProgressValueUpdateInterval(int totalItems)
        {
            if (totalItems == 0)
            {
                return 100;
            }

            if (totalItems < 100)
            {
                return 100 / totalItems;
            }

            return totalItems / 100;
        }

        private IReadOnlyCollection<ConnectionInfo> CreateConnectionInfos(RefreshProcessInfo refreshProcessInfo)
        {
            var connectionInfos = new List<ConnectionInfo>();

            // Anchors are grouped by the "ConnectionId" value in their configuration, so each
            // group shares one connection lookup and one connection object.
            foreach (var group in refreshProcessInfo.AdaptorItems.GroupBy(item => item.Data.Configuration["ConnectionId"]))
            {
                var genericConnection = TryFindConnectionById(refreshProcessInfo.Document, group.Key);
                var connectionItems = group.ToList();

                // A missing connection or one whose status is not Pass causes the whole group to
                // be failed and skipped.
                if (genericConnection == null || genericConnection.Status != Common.Enums.DataAdaptorStatus.Pass)
                {
                    ProcessFailedConnectionError(refreshProcessInfo, genericConnection, connectionItems);
                    continue;
                }

                connectionInfos.Add(new ConnectionInfo(HFM_11_1_2_3_DataConnection.FromGenericDataConnection(genericConnection), connectionItems));
            }
            return connectionInfos;
        }

        private static IGenericDataConnection TryFindConnectionById(IRatDocument document, string id)
        {
            return document.Connections.Items.FirstOrDefault(conn => conn.UniqueId == id);
        }

        /// <summary>
        /// Every item is marked Fail. A missing connection gets one message per item, because there
        /// is no connection name to report, while an inactive connection gets a single message
        /// naming it. The whole group is then counted as errors.
        /// </summary>
        private void ProcessFailedConnectionError(RefreshProcessInfo refreshProcessInfo,
            IGenericDataConnection connection, IReadOnlyCollection<ITagAnchor> connectionItems)
        {
            MarkItemsAsFailed(connectionItems);

            if (connection == null)
            {
                foreach (var item in connectionItems)
                {
                    AddMessageItem(refreshProcessInfo, item, Resources.HFM11123DataAdaptorConnectionNotFoundMessage);
                }
            }
            else
            {
                AddMessageItem(refreshProcessInfo, string.Format(Resources.HFM11123DataAdaptorConnectionNotActiveMessage, connection.Name));
            }

            UpdateStatusItemErrors(refreshProcessInfo, connectionItems.Count);
        }

        private IReadOnlyCollection<HfmChunkInfo> CreateChunkInfos(ConnectionInfo connectionInfo)
        {
            // The settings are read again on each call, so each connection uses the current
            // parallelism limits.
            var chunkPartitioner = new ChunkPartitioner(CustomAppSettingsSectionBase<HfmAppSettings>.Current.RefreshLinksMaxDegreeOfParallelism,
                CustomAppSettingsSectionBase<HfmAppSettings>.Current.RefreshLinksMinimumItemsPerParallel);

            var chunkInfos = chunkPartitioner.CreateChunks(connectionInfo.Items.Count);
            _logger.Log($"RefreshLinksValues (HFM 11.1.2.3) chunks count = {chunkInfos.Count}", Category.Info, Priority.None);
            return chunkInfos;
        }

        /// <summary>
        /// Chunks whose connection cannot be opened return at once after the error has been
        /// registered. Otherwise items are read in groups, and the status message and progress are
        /// updated before and after each group.
        /// </summary>
        private void TryProcessChunk(RefreshProcessInfo refreshProcessInfo, ConnectionInfo connectionInfo,
            HfmChunkInfo chunkInfo, ref int itemCounter)
        {
            if (!TryOpenIndividualConnection(refreshProcessInfo, connectionInfo, chunkInfo))
            {
                return;
            }

            foreach (var cellRange in chunkInfo.GetGroupRanges(CellGroupSize))
            {
                // The counter is advanced before the read, so the message reports items started so
                // far minus those already queued for retry.
                Interlocked.Add(ref itemCounter, cellRange.Count);
                refreshProcessInfo.StatusItem.StatusMessage = GetStatusMessage(itemCounter - connectionInfo.FailedItems.Count, refreshProcessInfo.TotalItems);

                var connectionItems = connectionInfo.GetItemsRange(cellRange);
                var successProcessCount = TryProcessItems(refreshProcessInfo, connectionInfo, chunkInfo, connectionItems);
                // The progress value combines the group's start index, the failed items so far and
                // this group's successes; ReportProgress uses it only in linear mode.
                ReportProgress(refreshProcessInfo, cellRange.StartIndex - connectionInfo.FailedItems.Count + successProcessCount);
            }
        }

        private bool TryOpenIndividualConnection(RefreshProcessInfo refreshProcessInfo, ConnectionInfo connectionInfo, HfmChunkInfo chunkInfo)
        {
            // Chunk 0 reuses the group's connection and every other chunk works on a deep copy, so
            // parallel chunks do not share a connection object.
            chunkInfo.Connection = chunkInfo.Index == 0
                ? connectionInfo.Connection
                : connectionInfo.Connection.DeepCopy();

            if (IsConnectionValid(chunkInfo.Connection))
            {
                return true;
            }

            // The error count is the chunk's size, from its end index minus its start index.
            RegisterConnectionError(refreshProcessInfo, connectionInfo, chunkInfo.Connection, chunkInfo.EndItemIndex - chunkInfo.StartItemIndex);
            return false;
        }

        /// <summary>
        /// Valid only when the application is open and the configuration fingerprint matches;
        /// either failing counts as invalid.
        /// </summary>
        private static bool IsConnectionValid(HFMConnectionBase connection)
        {
            return connection.ConnectionState == Helpers.Enums.HFMConnectionState.ApplicationOpen
                   && connection.DoesConfigFingerPrintMatched(connection.FingerPrint);
        }

        private void RegisterConnectionError(RefreshProcessInfo refreshProcessInfo, ConnectionInfo connectionInfo,
            HFMConnectionBase connection, int errorsCount)
        {
            MarkItemsAsFailed(connectionInfo.Items);

            // A closed connection gets the not-open message; every other invalid state, including
            // an open one with a fingerprint mismatch, gets the fingerprint message.
            var error = connection.ConnectionState == Helpers.Enums.HFMConnectionState.ConnectionClosed
                    ? string.Format(Resources.HFM11123DataAdaptorConnectionNotOpenMessage, connection.Name)
                    : string.Format(Resources.HFM11123DataAdaptorFingerPrintMismatchMessage, connection.Name);

            AddMessageItem(refreshProcessInfo, error);
            UpdateStatusItemErrors(refreshProcessInfo, errorsCount);
        }

        private static void MarkItemsAsFailed(IEnumerable<ITagAnchor> items)
        {
            foreach (var item in items)
            {
                item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;
            }
        }

        /// <summary>
        /// Returns the number of items in the group minus those whose read came back null. Null
        /// reads are queued for retry. A ConnectionException registers an error for every item in
        /// the group and is rethrown as ConnectionInterruptedException, stopping this chunk's task.
        /// Any other exception registers errors for the group and returns 0.
        /// </summary>
        private int TryProcessItems(RefreshProcessInfo refreshProcessInfo, ConnectionInfo connectionInfo,
            HfmChunkInfo chunkInfo, IReadOnlyList<ITagAnchor> items)
        {
            try
            {
                var itemsInformation = GetValidItemsInformation(refreshProcessInfo, connectionInfo, chunkInfo, items);
                var readValues = ReadInvariantCultureValues(chunkInfo, itemsInformation);

                var successProcessCount = items.Count;
                // readValues and itemsInformation line up by position, because ReadValues zips the
                // batch results with the same ordered item list.
                for (var i = 0; i < readValues.Count; i++)
                {
                    var readValue = readValues[i];
                    var itemInformation = itemsInformation[i];

                    if (readValue != null)
                    {
                        SetReadValue(refreshProcessInfo, connectionInfo, itemInformation, readValue);
                    }
                    else
                    {
                        successProcessCount--;
                        connectionInfo.AddFailedItem(itemInformation);
                    }
                }
                return successProcessCount;
            }
            catch (ConnectionException e)
            {
                RegisterFetchValueErrors(refreshProcessInfo, connectionInfo, items, e);
                throw new DataAdaptors.Common.Exceptions.ConnectionInterruptedException(e.Message, e);
            }
            catch (Exception e)
            {
                RegisterFetchValueErrors(refreshProcessInfo, connectionInfo, items, e);
            }
            return 0;
        }

        private IReadOnlyList<ItemInfo> GetValidItemsInformation(RefreshProcessInfo refreshProcessInfo,
            ConnectionInfo connectionInfo, HfmChunkInfo chunkInfo,
            IReadOnlyList<ITagAnchor> items)
        {
            var itemsInformation = new List<ItemInfo>();
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // Each item's data object is built against the chunk's own connection and checked
                // there. Invalid items get an error and are left out of the read, so the returned
                // list can be shorter than the group.
                var completeDataObject = CreateCompleteDataObject(refreshProcessInfo, chunkInfo, item);

                if (chunkInfo.Connection.DataObjectIsValid(completeDataObject))
                {
                    // Index is the item's position inside this group, not in the connection's
                    // list.
                    itemsInformation.Add(new ItemInfo(item, completeDataObject, i));
                }
                else
                {
                    RegisterInvalidDimensionMembersError(refreshProcessInfo, connectionInfo, item);
                }
            }
            return itemsInformation;
        }

        private IReadOnlyList<string> ReadInvariantCultureValues(HfmChunkInfo chunkInfo, IReadOnlyList<ItemInfo> itemsInformation)
        {
            return ReadValues(chunkInfo.Connection, itemsInformation.Select(v => v.CompleteDataObject).ToList(), itemsInformation.Select(v => v.Item).ToList());
        }

        private void SetReadValue(RefreshProcessInfo refreshProcessInfo, ConnectionInfo connectionInfo,
            ItemInfo itemInformation, string readValue)
        {
            var item = itemInformation.Item;
            // The raw read text is stored before conversion, so it is kept even when the value
            // later proves invalid.
            item.Data.AdaptorLastReadValue = readValue;

            var refreshLinksItem = GetReadValueString(refreshProcessInfo, item, readValue);

            // A null conversion result is reported as an invalid value. The status is counted as
            // an error, but the item's AdaptorStatus is not changed here.
            if (refreshLinksItem == null)
            {
                RegisterInvalidValueError(refreshProcessInfo, connectionInfo, item);
                return;
            }

            var actionItem = refreshProcessInfo.Adaptor.CreateRefreshLinksItem(item, refreshLinksItem, refreshProcessInfo.Document);

            // A null action item from the adaptor simply adds nothing to the results.
            if (actionItem != null)
            {
                refreshProcessInfo.AddActionItem(actionItem);
            }
        }

        private static IGenericDataObject CreateCompleteDataObject(RefreshProcessInfo refreshProcessInfo, HfmChunkInfo chunkInfo, ITagAnchor item)
        {
            return ((HFMDataAdaptorBase)refreshProcessInfo.Adaptor).GetMappedValueDataObjects(item.Data, refreshProcessInfo.Document, chunkInfo.Connection);
        }

        private void RegisterInvalidDimensionMembersError(RefreshProcessInfo refreshProcessInfo,
            ConnectionInfo connectionInfo, ITagAnchor item)
        {
            var errorMessage = string.Format(Resources.HFM11123DataAdaptorInvalidSelectedMembersMessage,
                connectionInfo.Connection.Name);

            AddMessageItem(refreshProcessInfo, item, errorMessage);
            refreshProcessInfo.StatusItem.RegisterError();
            item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;
        }

        /// <summary>
        /// One batched GetCellsData call for all valid items. Each result is cast to HfmPovResult
        /// and its cell text is taken with the item's "CellTextOption" setting. Zip stops at the
        /// shorter of the two sequences.
        /// </summary>
        private static IReadOnlyList<string> ReadValues(HFMConnectionBase individualHFMConnection,
            IReadOnlyCollection<IGenericDataObject> completeDataObjects, IEnumerable<ITagAnchor> items)
        {
            return individualHFMConnection.GetCellsData(completeDataObjects).Cast<HfmPovResult>().Zip(items,
                (hfmResult, item) => hfmResult.GetCellTextFieldValue(true,
                    item.Data.Configuration["CellTextOption"])).ToList();
        }

        private static void ReportProgress(RefreshProcessInfo refreshProcessInfo, int itemsCount)
        {
            // In non-linear mode every call advances progress by the interval. In linear mode
            // progress advances by one step only when the item count is a multiple of the
            // interval, for example counts 2, 4 and 6 with an interval of 2.
            if (!refreshProcessInfo.IsLinearProgressUpdate)
            {
                refreshProcessInfo.StatusItem.ReportProgress(refreshProcessInfo.ProgressValueUpdateInterval);
                return;
            }

            if (itemsCount % refreshProcessInfo.ProgressValueUpdateInterval == 0)
            {
                refreshProcessInfo.StatusItem.ReportProgress();
            }
        }

        private void RetryProcessFailedItems(RefreshProcessInfo refreshProcessInfo, ConnectionInfo connectionInfo,
            ref int itemCounter)
        {
            _logger.Log($"HFM 11.1.2.3 adaptor Refresh link values: number of items scheduled for retry: {connectionInfo.FailedItems.Count}", Category.Info, Priority.None);

            // The failed items were already counted during the chunk pass, so the counter is
            // stepped back and then moved forward once per retried item. Example: a counter of 100
            // with 3 failures goes to 97 and then back through 98, 99 and 100.
            itemCounter -= connectionInfo.FailedItems.Count;
            foreach (var failedItem in connectionInfo.FailedItems)
            {
                itemCounter++;
                refreshProcessInfo.StatusItem.StatusMessage = GetStatusMessage(itemCounter, refreshProcessInfo.TotalItems);

                // Retries run one at a time on the group's own connection, not on the chunk
                // copies.
                TryProcessFailedItem(refreshProcessInfo, connectionInfo, failedItem.Item, failedItem.CompleteDataObject);
                ReportProgress(refreshProcessInfo, itemCounter);
            }

            _logger.Log($"HFM 11.1.2.3 adaptor Refresh link values : number of failed items during the second pass: {refreshProcessInfo.StatusItem.ErrorsFound}", Category.Info, Priority.None);
        }

        private void TryProcessFailedItem(RefreshProcessInfo refreshProcessInfo, ConnectionInfo connectionInfo,
            ITagAnchor item, IGenericDataObject completeDataObject)
        {
            try
            {
                // A single-cell read that uses the formatted value rather than the per-item cell
                // text option used by the batch read. Any exception is registered for this item
                // only and is not rethrown.
                var hfmResult = (HfmPovResult)connectionInfo.Connection.GetCellData(completeDataObject);
                var readValue = hfmResult.Value.FormattedValue;
                item.Data.AdaptorLastReadValue = readValue;

                var refreshLinksItem = GetReadValueString(refreshProcessInfo, item, readValue);

                if (refreshLinksItem == null)
                {
                    RegisterInvalidValueError(refreshProcessInfo, connectionInfo, item);
                    return;
                }

                var actionItem = refreshProcessInfo.Adaptor.CreateRefreshLinksItem(item, refreshLinksItem, refreshProcessInfo.Document);
                if (actionItem != null)
                {
                    refreshProcessInfo.AddActionItem(actionItem);
                }
            }
            catch (Exception e)
            {
                RegisterFetchValueError(refreshProcessInfo, connectionInfo, item, e);
            }
        }

        /// <summary>
        /// Numbers are grouped for the current UI culture; for example 1234 becomes "1,234" under
        /// en-US.
        /// </summary>
        private static string GetStatusMessage(int itemNumber, int totalItems)
        {
            return string.Format(Resources.RefreshLinksValuesProgressMessage,
                    itemNumber.ToString("N0", CultureInfo.CurrentUICulture),
                    totalItems.ToString("N0", CultureInfo.CurrentUICulture));
        }

        private static IGenericDataObject GetReadValueString(RefreshProcessInfo refreshProcessInfo,
            ITagAnchor item, string readValue)
        {
            var document = refreshProcessInfo.Document;

            // Only the anchor's first tag supplies the element name and taxonomy id; with no tags
            // both stay empty.
            var tagId = item.Tags.FirstOrDefault();
            var elementName = string.Empty;
            var taxonomyId = string.Empty;
            if (tagId != null)
            {
                var xbrlTag = document.XbrlTags.Find(tagId);
                elementName = xbrlTag.ElementName;
                taxonomyId = xbrlTag.TaxonomyId;
            }

            return refreshProcessInfo.Adaptor.GetReadValueDataObject(document.FormatCulture,
                item.Data.Type, readValue, item.Data, elementName, taxonomyId, document.IsDPMDocument);
        }

        private void RegisterFetchValueErrors(RefreshProcessInfo refreshProcessInfo, ConnectionInfo connectionInfo,
            IEnumerable<ITagAnchor> items, Exception exception)
        {
            foreach (var item in items)
            {
                RegisterFetchValueError(refreshProcessInfo, connectionInfo, item, exception);
            }
        }

        /// <summary>
        /// Adds a user message, marks the item Fail, counts one error and logs the exception with
        /// the anchor id and type.
        /// </summary>
        private void RegisterFetchValueError(RefreshProcessInfo refreshProcessInfo, ConnectionInfo connectionInfo,
            ITagAnchor item, Exception exception)
        {
            var errorMessage = string.Format(Resources.HFM11123DataAdaptorErrorOnFetchingValueMessage,
                connectionInfo.Connection.Name);

            AddMessageItem(refreshProcessInfo, item, errorMessage);

            item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;
            refreshProcessInfo.StatusItem.RegisterError();

            _logger.Log($"HFM 11.1.2.3 Data Adaptor - Refresh Links Values - Exception at AnchorID={item.Id}, Type={item.Data.Type}\n{exception}", Category.Exception, Priority.None);
        }

        private void RegisterInvalidValueError(RefreshProcessInfo refreshProcessInfo, ConnectionInfo connectionInfo, ITagAnchor item)
        {
            var errorMessage = string.Format(Resources.HFM11123DataAdaptorNullValueMessage, connectionInfo.Connection.Name);

            AddMessageItem(refreshProcessInfo, item, errorMessage);
            refreshProcessInfo.StatusItem.RegisterError();
        }

        /// <summary>
        /// Also sets the status to Done and moves the percentage on for the skipped items: errors
        /// divided by the interval in linear mode, or multiplied by it otherwise. Example: 10
        /// errors with an interval of 2 adds 5 in linear mode and 20 in non-linear mode.
        /// </summary>
        private static void UpdateStatusItemErrors(RefreshProcessInfo refreshProcessInfo, int errorsCount)
        {
            refreshProcessInfo.StatusItem.ErrorsFound += errorsCount;
            refreshProcessInfo.StatusItem.Status = RefreshLinksStatus.Done;
            refreshProcessInfo.StatusItem.PercentageComplete += refreshProcessInfo.IsLinearProgressUpdate
                ? (errorsCount / refreshProcessInfo.ProgressValueUpdateInterval)
                : (errorsCount * refreshProcessInfo.ProgressValueUpdateInterval);
        }

        /// <summary>
        /// Passes a null item for messages that concern a whole connection rather than one anchor.
        /// </summary>
        private static void AddMessageItem(RefreshProcessInfo refreshProcessInfo, string message)
        {
            AddMessageItem(refreshProcessInfo, null, message);
        }

        private static void AddMessageItem(RefreshProcessInfo refreshProcessInfo, ITagAnchor item, string message)
        {
            refreshProcessInfo.AddMessage(refreshProcessInfo.Adaptor.GetMessageItem(refreshProcessInfo.Document, item, message));
        }

        private static void SendMessages(RefreshProcessInfo refreshProcessInfo)
        {
            // All messages collected during the refresh are raised together in one event, ordered
            // by date.
            DomainEvents.Raise(new SendUserNotificationMessagesEvent(refreshProcessInfo.Messages.OrderBy(message => message.Date)));
        }

    }
}
