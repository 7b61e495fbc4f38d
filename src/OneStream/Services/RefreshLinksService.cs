/*
 * Reads current values for a document's tag anchors from OneStream data connections and turns
 * changed values into update actions plus user messages. RefreshLinksValues selects the anchors
 * handled by this adaptor, groups them by connection id and fails whole groups whose connection is
 * missing or not opened. Open connections are split into chunks and item groups, and
 * TryProcessItems reads each item group in one batch. Every per-item outcome flows into the shared
 * RefreshProcessInfo, which collects messages, action items and status counters, so the Process
 * helpers record results rather than return them. Messages are sent to the adaptor sorted by date
 * after every group has run.
 */
using Common.Extensions;
using DataAdaptors.Common;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.Exceptions;
using DataAdaptors.Common.GenericDataConnection;
using DataAdaptors.Common.Models;
using DataAdaptors.Common.RefreshLinksService;
using DataAdaptors.Common.RefreshLinksService.Partitioners;
using log4net;
using OneStream.Models;
using OneStream.Properties;
using Prism.Logging;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RefreshLinksStatus = Data.RefreshLinksStatus;
using RefreshLinksStatusItem = Data.RefreshLinksStatusItem;

namespace OneStream.Services
{
    /// <summary>
    /// Holds no per-run state of its own; everything a run accumulates lives in the
    /// RefreshProcessInfo created inside RefreshLinksValues.
    /// </summary>
    internal sealed class RefreshLinksService : IRefreshLinksService
    {
        private readonly IDataConnectionFactory<OneStreamDataConnection> _dataConnectionFactory;
        private readonly IValidationService _validationService;
        private readonly IDataService _dataService;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        private readonly IFilingIndicatorFinderFactory _filingIndicatorFinderFactory;
        /// <summary>
        /// Splits a connection's anchors into chunks; CreateChunkInfos picks the kind of split on
        /// each call from the CellsPerRequest setting.
        /// </summary>
        private readonly ChunkPartitioner<OneStreamDataConnection> _chunkPartitioner;
        private readonly ILoggerFacade _logger;

        public RefreshLinksService(IDataConnectionFactory<OneStreamDataConnection> dataConnectionFactory, IValidationService validationService, IDataService dataService, ITagAnchorNamingService tagAnchorNamingService, IFilingIndicatorFinderFactory filingIndicatorFinderFactory, ChunkPartitioner<OneStreamDataConnection> chunkPartitioner, ILoggerFacade logger)
        {
            _dataConnectionFactory = dataConnectionFactory;
            _validationService = validationService;
            _dataService = dataService;
            _tagAnchorNamingService = tagAnchorNamingService;
            _filingIndicatorFinderFactory = filingIndicatorFinderFactory;
            _chunkPartitioner = chunkPartitioner;
            _logger = logger;
        }

        /// <summary>
        /// Returns the UpdateValue action items for anchors whose read value differs from their
        /// current value; anchors that fail are marked Fail and reported through messages instead.
        /// A null anchorIdsToRefreshLinks means every anchor of this adaptor's type, otherwise only
        /// the listed ids. The method blocks until all groups are done, and statusItem is updated
        /// in place as it goes.
        /// </summary>
        public IEnumerable<Data.RefreshLinksActionItem> RefreshLinksValues(
            OneStreamDataAdaptor adaptor,
            Data.IRatDocument document,
            RefreshLinksStatusItem statusItem,
            List<string> anchorIdsToRefreshLinks)
        {
            // Materialised once so the count, the grouping and the summary all see the same
            // anchors.
            IReadOnlyCollection<Data.ITagAnchor> anchorsToRefreshLinks = GetAnchorsToRefreshLinks(adaptor, document, anchorIdsToRefreshLinks);
            int total = anchorsToRefreshLinks.Count;
            // Counts handled items, failed ones included; it is passed by ref into the error
            // helpers and changed only through Interlocked.
            int itemCounter = 0;
            RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo = new RefreshProcessInfo<OneStreamDataAdaptor>(adaptor, document, statusItem, anchorsToRefreshLinks);

            // Anchors sharing a connection id form one group, so each connection is looked up,
            // checked and read once per run.
            foreach (IGrouping<string, Data.ITagAnchor> grouping in anchorsToRefreshLinks.GroupBy(item => GenericDataConnection.GetConnectionId(item.Data)))
            {
                OneStreamDataConnection dataConnection = TryFindConnection(document, grouping.Key);
                List<Data.ITagAnchor> connectionAnchors = grouping.ToList();

                // An id that matches no connection in the document fails every anchor of the
                // group, with one message per anchor.
                if (dataConnection == null)
                {
                    ProcessNotExistConnection(refreshProcessInfo, connectionAnchors);
                    continue;
                }

                // A known connection that is not opened also fails the whole group, but with a
                // single message naming the connection.
                if (dataConnection.State != ConnectionState.Opened)
                {
                    ProcessNotEstablishedConnection(refreshProcessInfo, connectionAnchors, dataConnection);
                    continue;
                }

                ConnectionInfo<OneStreamDataConnection> connectionInfo = new ConnectionInfo<OneStreamDataConnection>(dataConnection, connectionAnchors);
                // The work runs on a task, but WaitAll blocks on it before the next group starts,
                // so connection groups are handled one after another.
                Task.WaitAll(Task.Factory.StartNew(() =>
                {
                    IEnumerable<ChunkInfo<OneStreamDataConnection>> chunksInfo = CreateChunkInfos(refreshProcessInfo, connectionInfo);
                    foreach (ChunkInfo<OneStreamDataConnection> chunkInfo in chunksInfo)
                    {
                        // Each chunk gets the resolved connection before its item groups are read,
                        // since TryProcessItems maps and validates through chunkInfo.Connection.
                        chunkInfo.Connection = connectionInfo.Connection;
                        foreach (IReadOnlyList<Data.ITagAnchor> items in chunkInfo.GetItemGroups(connectionInfo))
                        {
                            try
                            {
                                // The counter grows by the full group size even when
                                // TryProcessItems returns 0 after a general failure, because those
                                // items were already reported as failed. The shown count subtracts
                                // the connection's FailedItems, while progress adds them to the
                                // processed count; for example 50 counted with 5 failed shows 45
                                // done.
                                int numOfProcessedItems = TryProcessItems(refreshProcessInfo, connectionInfo, chunkInfo, items);
                                Interlocked.Add(ref itemCounter, items.Count);
                                refreshProcessInfo.StatusItem.StatusMessage = GetStatusMessage(itemCounter - connectionInfo.FailedItems.Count, refreshProcessInfo.TotalItems);
                                ReportProgress(refreshProcessInfo, connectionInfo.FailedItems.Count + numOfProcessedItems);
                            }
                            catch (OneStreamMissingAdapterException ex)
                            {
                                // The failing group and every later group in this chunk are failed
                                // as one batch; the break then leaves only this chunk's item-group
                                // loop, and the outer loop moves on to the next chunk.
                                IReadOnlyList<Data.ITagAnchor> remainingItems = chunkInfo.GetRemainingItems(connectionInfo, items);
                                ProcessConnectionMissingAdapterError(refreshProcessInfo, connectionInfo, ref itemCounter, remainingItems, ex);

                                break;
                            }
                            catch (ConnectionInterruptedException ex)
                            {
                                // Handled like a missing adapter, differing only in the logged
                                // text and in a user message that gives the number of remaining
                                // items.
                                IReadOnlyList<Data.ITagAnchor> remainingItems = chunkInfo.GetRemainingItems(connectionInfo, items);
                                ProcessInterruptedConnectionError(refreshProcessInfo, connectionInfo, ref itemCounter, remainingItems, ex);

                                break;
                            }
                        }
                    }
                }));
            }

            // With no anchors the grouping loop never ran, so the status is set straight to Done
            // at 100 percent.
            if (total == 0)
            {
                statusItem.PercentageComplete = 100;
                statusItem.Status = RefreshLinksStatus.Done;
            }

            // The summary uses the document's format culture for its numbers; Done or
            // AbortedOrDoneSomeErrors produces the success summary, any other final status
            // produces the failure summary with the error count.
            if (anchorsToRefreshLinks.Count > 0)
            {
                CultureInfo info = new CultureInfo(document.FormatCulture);
                if (statusItem.Status == RefreshLinksStatus.Done || statusItem.Status == RefreshLinksStatus.AbortedOrDoneSomeErrors)
                {
                    Data.MessageItem summaryMessage = CreateSummarySuccessMessage(anchorsToRefreshLinks, info);
                    refreshProcessInfo.AddMessage(summaryMessage);
                }
                else
                {
                    Data.MessageItem summaryMessage = CreateSummaryFailMessage(statusItem, anchorsToRefreshLinks, info);
                    refreshProcessInfo.AddMessage(summaryMessage);
                }
            }

            // Messages from all groups are sorted by Date before a single SendMessages call, so
            // output order follows creation time rather than grouping order.
            adaptor.SendMessages(refreshProcessInfo.Messages.OrderBy(message => message.Date));

            return refreshProcessInfo.ActionItems;
        }

        /// <summary>
        /// Picks the chunking from CellsPerRequest: 0 gives share chunks, -1 table chunks, -2 table
        /// group chunks for DPM documents and share chunks otherwise. Any other value, for example
        /// 500, falls through the switch to CreateRangeChunks with that value in the settings, and
        /// the resulting chunk count is logged.
        /// </summary>
        private IReadOnlyCollection<ChunkInfo<OneStreamDataConnection>> CreateChunkInfos(RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo, ConnectionInfo<OneStreamDataConnection> connectionInfo)
        {
            ChunkPartitionerSettings settings = new ChunkPartitionerSettings(1, 1, OneStreamAppSettings.Current.CellsPerRequest);
            switch (OneStreamAppSettings.Current.CellsPerRequest)
            {
                case 0: return _chunkPartitioner.CreateShareChunks(connectionInfo.Items, settings);
                case -1: return _chunkPartitioner.CreateTableChunks(connectionInfo.Items, settings);
                case -2 when refreshProcessInfo.Document.IsDPMDocument: return _chunkPartitioner.CreateTableGroupChunks(connectionInfo.Items, settings);
                case -2: return _chunkPartitioner.CreateShareChunks(connectionInfo.Items, settings);
            }

            IReadOnlyCollection<RangeChunkInfo<OneStreamDataConnection>> rangeChunks = _chunkPartitioner.CreateRangeChunks(connectionInfo.Items, settings);
            _logger.Info("RefreshLinksValues (OneStream) chunks count = " + rangeChunks.Count);
            return rangeChunks;
        }

        /// <summary>
        /// Reads one item group in a single batch call and records each item's outcome; returns the
        /// group size on success and 0 when an unexpected exception failed the group. Connection
        /// interruptions and missing-adapter errors are rethrown so RefreshLinksValues can fail the
        /// rest of the chunk.
        /// </summary>
        private int TryProcessItems(RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo, ConnectionInfo<OneStreamDataConnection> connectionInfo, ChunkInfo<OneStreamDataConnection> chunkInfo, IReadOnlyList<Data.ITagAnchor> items)
        {
            try
            {
                // One request object per anchor, in the same order as items, so position i here
                // matches items[i].
                List<Data.IGenericDataObject> requestDataObjs = items.Select(item => refreshProcessInfo.Adaptor.GetMappedValueDataObjects(item.Data, refreshProcessInfo.Document, chunkInfo.Connection)).ToList();
                List<IndexedItem<Data.IGenericDataObject>> validDataObjs = new List<IndexedItem<Data.IGenericDataObject>>();
                for (int i = 0; i < requestDataObjs.Count; ++i)
                {
                    if (chunkInfo.Connection.DataObjectIsValid(requestDataObjs[i]).IsValid)
                    {
                        // Valid objects keep their original position so read values can be mapped
                        // back to their anchors; invalid ones are reported and left out of the
                        // batch.
                        validDataObjs.Add(IndexedItem.Create(requestDataObjs[i], i));
                    }
                    else
                    {
                        ProcessInvalidDataObject(chunkInfo.Connection, items[i], refreshProcessInfo);
                    }
                }

                // Relies on GetBatchCellsData returning one value per requested object in request
                // order, so readValues[i] belongs to validDataObjs[i]. For example with items A,
                // B, C where B is invalid, two objects are sent and readValues[1] goes to C
                // through its stored index 2.
                IReadOnlyList<string> readValues = connectionInfo.Connection.GetBatchCellsData(validDataObjs.Select(x => x.Item).ToList());
                // The connection signals this failure through HasError rather than an exception;
                // it is turned into OneStreamMissingAdapterException carrying LastError, which the
                // caller then shows as the user message.
                if (connectionInfo.Connection.HasError)
                {
                    throw new OneStreamMissingAdapterException(connectionInfo.Connection.LastError);
                }

                for (int i = 0; i < validDataObjs.Count; ++i)
                {
                    Data.ITagAnchor item = items[validDataObjs[i].Index];
                    // The raw value is stored first because GetReadValueDataObject reads it back
                    // from the anchor; on success ProcessValidValue overwrites it with the
                    // converted value.
                    item.Data.AdaptorLastReadValue = readValues[i];
                    Data.IGenericDataObject readValueDataObject = GetReadValueDataObject(item, refreshProcessInfo);
                    if (readValueDataObject != null)
                    {
                        ProcessValidValue(item, readValueDataObject, refreshProcessInfo);
                    }
                    else
                    {
                        ProcessInvalidValue(chunkInfo.Connection, item, refreshProcessInfo);
                    }
                }

                // The count includes items that failed validation, since those were already
                // reported.
                return items.Count;
            }
            catch (ConnectionInterruptedException)
            {
                throw;
            }
            catch (OneStreamMissingAdapterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other error marks every item of the group Fail with its own message,
                // whatever was recorded for it earlier in this call.
                ProcessException(connectionInfo.Connection, items, ex, refreshProcessInfo);
            }

            return 0;
        }

        /// <summary>
        /// Formats both counts with group separators in the current UI culture, for example 12345
        /// as 12,345 under en-US.
        /// </summary>
        private static string GetStatusMessage(int itemNumber, int totalItems)
        {
            return string.Format(
                DataAdaptors.Common.Properties.Resources.RefreshLinksValuesProgressMessage,
                itemNumber.ToString("N0", CultureInfo.CurrentUICulture),
                totalItems.ToString("N0", CultureInfo.CurrentUICulture));
        }

        /// <summary>
        /// Integer percentage: 37 items of 120 gives 3700 / 120 = 30, truncated rather than
        /// rounded.
        /// </summary>
        private static void ReportProgress(RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo, int itemsCount)
        {
            refreshProcessInfo.StatusItem.ReportProgress(100 * itemsCount / refreshProcessInfo.TotalItems);
        }

        /// <summary>
        /// Builds the user message from the connection name and the number of remaining items, logs
        /// the full exception, then fails the items through ProcessConnectionError.
        /// </summary>
        private void ProcessInterruptedConnectionError(
            RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo,
            ConnectionInfo<OneStreamDataConnection> connectionInfo,
            ref int itemCounter,
            IReadOnlyCollection<Data.ITagAnchor> items,
            Exception exception)
        {
            string errorMessage = string.Format(DataAdaptors.Common.Properties.Resources.ConnectionInterruptedMessage, connectionInfo.Connection.Name, items.Count);
            _logger.Error($"Connection {connectionInfo.Connection.Name} is interrupted: {exception}");
            ProcessConnectionError(refreshProcessInfo, connectionInfo, ref itemCounter, items, errorMessage);
        }

        /// <summary>
        /// Shared failure path for both connection errors: one message not tied to an anchor, every
        /// remaining item marked Fail, and the errors registered as one batch. itemCounter is
        /// updated through ref and Interlocked so the caller's running count includes these items,
        /// while progress is reported from the connection's FailedItems count alone.
        /// </summary>
        private void ProcessConnectionError(
            RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo,
            ConnectionInfo<OneStreamDataConnection> connectionInfo,
            ref int itemCounter,
            IReadOnlyCollection<Data.ITagAnchor> items,
            string message)
        {
            AddMessageItem(refreshProcessInfo, message);

            foreach (Data.ITagAnchor item in items)
            {
                item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;
            }

            refreshProcessInfo.StatusItem.RegisterErrors(items.Count);
            Interlocked.Add(ref itemCounter, items.Count);
            refreshProcessInfo.StatusItem.StatusMessage = GetStatusMessage(itemCounter - connectionInfo.FailedItems.Count, refreshProcessInfo.TotalItems);
            ReportProgress(refreshProcessInfo, connectionInfo.FailedItems.Count);
        }

        /// <summary>
        /// A null anchor gives a message about the connection or run rather than about a specific
        /// anchor.
        /// </summary>
        private void AddMessageItem(RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo, string message)
        {
            AddMessageItem(refreshProcessInfo, null, message);
        }

        private void AddMessageItem(RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo, Data.ITagAnchor item, string message)
        {
            refreshProcessInfo.AddMessage(GetMessageItem(refreshProcessInfo, item, message));
        }

        private Data.MessageItem GetMessageItem(
            RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo,
            Data.ITagAnchor item,
            string message)
        {
            return refreshProcessInfo.Adaptor.GetMessageItem(refreshProcessInfo.Document, item, message);
        }

        /// <summary>
        /// The exception's own text becomes the user message; when TryProcessItems raised it, that
        /// text is the connection's LastError.
        /// </summary>
        private void ProcessConnectionMissingAdapterError(
            RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo,
            ConnectionInfo<OneStreamDataConnection> connectionInfo,
            ref int itemCounter,
            IReadOnlyCollection<Data.ITagAnchor> items,
            Exception exception)
        {
            _logger.Error($"Connection {connectionInfo.Connection.Name} has missing adapter: {exception}");
            ProcessConnectionError(refreshProcessInfo, connectionInfo, ref itemCounter, items, exception.Message);
        }

        /// <summary>
        /// A null id list selects every anchor of this adaptor's type name; a non-null list, even
        /// an empty one, goes through the id-filtered lookup.
        /// </summary>
        private IReadOnlyCollection<Data.ITagAnchor> GetAnchorsToRefreshLinks(
            OneStreamDataAdaptor adaptor,
            Data.IRatDocument document,
            IReadOnlyCollection<string> anchorIdsToPerformRefreshLinksOn)
        {
            if (anchorIdsToPerformRefreshLinksOn != null)
            {
                return document.TagAnchors.GetAnchorsByAdaptorType(adaptor.GetInfo().TypeName, anchorIdsToPerformRefreshLinksOn).ToList();
            }

            return document.TagAnchors.GetAnchorsByAdaptorType(adaptor.GetInfo().TypeName).ToList();
        }

        /// <summary>
        /// Returns null when no document connection has this UniqueId, and with duplicate ids the
        /// first match wins. A connection that is already a OneStreamDataConnection is used as is;
        /// otherwise the factory builds one from the generic connection.
        /// </summary>
        private OneStreamDataConnection TryFindConnection(Data.IRatDocument document, string connectionId)
        {
            IGenericDataConnection connection = document.Connections.Items.FirstOrDefault(conn => conn.UniqueId == connectionId);
            return connection == null
                ? null
                : connection as OneStreamDataConnection ?? _dataConnectionFactory.FromGenericConnection(connection);
        }

        /// <summary>
        /// Each anchor gets its own message tied to it, because no connection was found whose name
        /// could be reported.
        /// </summary>
        private void ProcessNotExistConnection(
            RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo,
            IReadOnlyCollection<Data.ITagAnchor> connectionAnchors)
        {
            foreach (Data.ITagAnchor item in connectionAnchors)
            {
                item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;
                refreshProcessInfo.AddMessage(refreshProcessInfo.Adaptor.GetMessageItem(refreshProcessInfo.Document, item,
                    DataAdaptors.Common.Properties.Resources.RefreshLinksConnectionNotExistMessage));
            }

            UpdateErrorsFound(refreshProcessInfo, connectionAnchors);
        }

        /// <summary>
        /// Adds the failed anchors to ErrorsFound, moves the run to AbortedOrDoneSomeErrors and
        /// advances the percentage for them, so groups skipped before reading still count toward
        /// completion.
        /// </summary>
        private void UpdateErrorsFound(
            RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo,
            IReadOnlyCollection<Data.ITagAnchor> items)
        {
            refreshProcessInfo.StatusItem.ErrorsFound += items.Count;
            refreshProcessInfo.StatusItem.Status = RefreshLinksStatus.AbortedOrDoneSomeErrors;
            UpdatePercentageComplete(refreshProcessInfo, items);
        }

        /// <summary>
        /// Unlike the missing-connection case, one message naming the connection covers the whole
        /// group instead of one per anchor.
        /// </summary>
        private void ProcessNotEstablishedConnection(
            RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo,
            IReadOnlyCollection<Data.ITagAnchor> connectionAnchors,
            OneStreamDataConnection dataConnection)
        {
            foreach (Data.ITagAnchor item in connectionAnchors)
            {
                item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;
            }

            string message = string.Format(Resources.RefreshLinksConnectionNotEstablished, dataConnection.Name);
            refreshProcessInfo.AddMessage(refreshProcessInfo.Adaptor.GetMessageItem(refreshProcessInfo.Document, message));

            UpdateErrorsFound(refreshProcessInfo, connectionAnchors);
        }

        /// <summary>
        /// Reports each item with the connection name and marks it Fail, then logs only the first
        /// item's id and type next to the full exception, so items must not be empty.
        /// </summary>
        private void ProcessException(OneStreamDataConnection dataConnection, IReadOnlyCollection<Data.ITagAnchor> items, Exception ex, RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo)
        {
            string messageText = string.Format(Resources.RefreshLinksErrorMessage, dataConnection.Name);
            foreach (Data.ITagAnchor item in items)
            {
                refreshProcessInfo.AddMessage(refreshProcessInfo.Adaptor.GetMessageItem(refreshProcessInfo.Document, item, messageText));
                refreshProcessInfo.StatusItem.RegisterError();
                item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;
            }

            _logger.Error("OneStream Data Adaptor - Refresh Links Values - Exception at AnchorID=" + items.First().Id + ", Type=" + items.First().Data.Type);
            _logger.Error(ex.ToString());
        }

        /// <summary>
        /// Used for anchors whose mapped request object failed the connection's validity check;
        /// those objects are never sent in the batch read.
        /// </summary>
        private static void ProcessInvalidDataObject(
            OneStreamDataConnection dataConnection,
            Data.ITagAnchor item,
            RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo)
        {
            string messageText = string.Format(Resources.RefreshLinksInvalidMembersMessage, dataConnection.Name);
            refreshProcessInfo.AddMessage(refreshProcessInfo.Adaptor.GetMessageItem(refreshProcessInfo.Document, item, messageText));
            refreshProcessInfo.StatusItem.RegisterError();
            // Invalid member mappings mark the anchor as failed, as the other bad references are.
            item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;
        }

        /// <summary>
        /// Reports an error without changing AdaptorStatus, unlike the invalid data object case;
        /// AdaptorLastReadValue still holds the raw value stored by TryProcessItems.
        /// </summary>
        private static void ProcessInvalidValue(OneStreamDataConnection dataConnection, Data.ITagAnchor item, RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo)
        {
            string messageText = string.Format(Resources.RefreshLinksInvalidValue, dataConnection.Name);
            refreshProcessInfo.AddMessage(refreshProcessInfo.Adaptor.GetMessageItem(refreshProcessInfo.Document, item, messageText));
            refreshProcessInfo.StatusItem.RegisterError();
        }

        /// <summary>
        /// Marks the anchor Pass with the converted value; an action item is added only when that
        /// value differs from the current one by exact string comparison, with both values
        /// formatted in the document's culture for display.
        /// </summary>
        private void ProcessValidValue(Data.ITagAnchor item, Data.IGenericDataObject readValueString, RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo)
        {
            item.Data.AdaptorLastReadValue = readValueString.Value;
            item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Pass;
            if (readValueString.Value == item.Data.Value)
            {
                return;
            }

            refreshProcessInfo.AddActionItem(new Data.RefreshLinksActionItem
            {
                Action = Data.RefreshLinksAction.UpdateValue,
                Anchor = item,
                ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(item, refreshProcessInfo.Document),
                FullSegmentName = refreshProcessInfo.Adaptor.GetFullSegmentName(refreshProcessInfo.Document.Id, item),
                AnchorRef = item.Id,
                FromValue = _dataService.GetFormatCultureBasedValue(refreshProcessInfo.Document.FormatCulture, item.Data.Type, item.Data.Value),
                FromDataObj = item.Data,
                ToValue = _dataService.GetFormatCultureBasedValue(refreshProcessInfo.Document.FormatCulture, item.Data.Type, readValueString.Value),
                ToDataObj = readValueString
            });
        }

        /// <summary>
        /// Converts the raw read value into a validated data object, or returns null when the value
        /// is not valid for the anchor's type and tag.
        /// </summary>
        private Data.IGenericDataObject GetReadValueDataObject(Data.ITagAnchor item, RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo)
        {
            bool isDPM = refreshProcessInfo.Document.IsDPMDocument;
            string readValue = item.Data.AdaptorLastReadValue;

            // Outside DPM documents an empty or null read is treated as zero, so an empty cell
            // becomes 0; DPM documents keep the empty value and validation decides on it.
            if (!isDPM && string.IsNullOrEmpty(readValue))
            {
                readValue = "0";
            }

            IReadOnlyCollection<string> tagIdsFromItem = item.Tags;
            string elementName = string.Empty;
            string taxonomyId = string.Empty;
            // Only the first tag supplies the element name and taxonomy; anchors without tags
            // validate with empty strings for both.
            if (tagIdsFromItem.FirstOrDefault() != null)
            {
                Data.IXbrlTag xbrlTag = refreshProcessInfo.Document.XbrlTags.Find(tagIdsFromItem.FirstOrDefault());
                elementName = xbrlTag.ElementName;
                taxonomyId = xbrlTag.TaxonomyId;
            }

            // QName values go through the validation service to get their technical form; every
            // other type uses the read value unchanged.
            Data.Enums.DataType dataType = _validationService.GetTagDataType(item.Data.Type, taxonomyId);
            string technicalValue = dataType == Data.Enums.DataType.QName
                ? _validationService.GetQnameTechnicalValueIfPresent(item.Data.Type, elementName, taxonomyId, isDPM, readValue)
                : readValue;

            if (!_validationService.ValidateValue(string.Empty, technicalValue, item.Data.Type, elementName, taxonomyId, isDPM).IsValid)
            {
                return null;
            }

            // The new object starts as a copy of the anchor's data, so only the value and the two
            // formatted values below differ from it.
            Data.IGenericDataObject dataObject = refreshProcessInfo.Adaptor.GetDataObject(null, string.Empty);
            dataObject.CopyDataFrom(item.Data);
            dataObject.Value = _dataService.GetFormatCultureBasedValue(string.Empty, item.Data.Type, technicalValue);
            dataObject.FormattedDisplayValue = _validationService.GetFormattedValue(dataObject, taxonomyId, isDPM);
            dataObject.FormattedXbrlValue = _validationService.GetFormattedValue(dataObject, taxonomyId, true, elementName, isDPM);

            return dataObject;
        }

        /// <summary>
        /// Linear updates divide the item count by ProgressValueUpdateInterval, others multiply;
        /// with an interval of 2, ten items add 5 in linear mode and 20 otherwise.
        /// </summary>
        private static void UpdatePercentageComplete(RefreshProcessInfo<OneStreamDataAdaptor> refreshProcessInfo, IReadOnlyCollection<Data.ITagAnchor> items)
        {
            refreshProcessInfo.StatusItem.PercentageComplete += refreshProcessInfo.IsLinearProgressUpdate
                ? items.Count / refreshProcessInfo.ProgressValueUpdateInterval
                : items.Count * refreshProcessInfo.ProgressValueUpdateInterval;
        }

        /// <summary>
        /// Dated when created at the end of the run, so after sorting it comes at or after the
        /// messages created during the run; counts use the document culture's number format.
        /// </summary>
        private static Data.MessageItem CreateSummarySuccessMessage(IReadOnlyCollection<Data.ITagAnchor> anchorsToRefreshLinks, CultureInfo info)
        {
            return new Data.MessageItem
            {
                Category = Data.MessageCategoryType.DataAdaptorRefresh,
                Date = DateTime.Now,
                Status = Data.MessageItemStatusEnum.Done,
                Message = string.Format(Resources.RefreshLinksSummarySuccessMessage, anchorsToRefreshLinks.Count.ToString(info.NumberFormat))
            };
        }

        /// <summary>
        /// Same shape as the success summary, but with Error status and the ErrorsFound total next
        /// to the anchor count.
        /// </summary>
        private static Data.MessageItem CreateSummaryFailMessage(RefreshLinksStatusItem statusItem, IReadOnlyCollection<Data.ITagAnchor> anchorsToRefreshLinks, CultureInfo info)
        {
            return new Data.MessageItem
            {
                Category = Data.MessageCategoryType.DataAdaptorRefresh,
                Date = DateTime.Now,
                Status = Data.MessageItemStatusEnum.Error,
                Message = string.Format(Resources.RefreshLinksSummaryFailMessage, anchorsToRefreshLinks.Count.ToString(info.NumberFormat), statusItem.ErrorsFound.ToString(info.NumberFormat))
            };
        }
    }
}
