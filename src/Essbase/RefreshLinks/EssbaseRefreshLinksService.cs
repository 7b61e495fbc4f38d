/*
 * Refreshes the Essbase-linked anchors of a document, either all anchors of the adaptor's type or
 * a chosen set of ids. The anchors are grouped per connection into table groups. Each group is
 * completed, validated and split, then its cells are read and each value becomes an action item
 * through the adaptor. An interrupted connection or a timeout stops the remaining groups of that
 * connection only: their anchors are marked unvalidated and counted as errors. Messages collect in
 * the shared RefreshProcessInfo and are raised once at the end as a single notification event,
 * ordered by date.
 */
using Essbase.RefreshLinks.Models;
using Essbase.Services;
using Prism.Logging;
using Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Events;
using System.Globalization;
using Common.Events;
using Common.Enums;
using Common.Extensions;
using DataAdaptors.Common.RefreshLinksService;
using System.Threading.Tasks;

namespace Essbase.RefreshLinks
{
    internal sealed class EssbaseRefreshLinksService : IEssbaseRefreshLinksService
    {
        private readonly IEssbaseRefreshLinksConnectionService _essbaseRefreshLinksConnectionService;
        private readonly IRefreshLinksCompleter _refreshLinksCompleter;
        private readonly IRefreshLinksValidator _refreshLinksValidator;
        private readonly IRefreshLinksTableGroupSplitter _refreshLinksTableGroupSplitter;
        private readonly IEssbaseCellReader _essbaseCellReader;
        private readonly ILoggerFacade _logger;

        public EssbaseRefreshLinksService(
            IEssbaseRefreshLinksConnectionService essbaseRefreshLinksConnectionService,
            IRefreshLinksCompleter refreshLinksCompleter,
            IRefreshLinksValidator refreshLinksValidator,
            IRefreshLinksTableGroupSplitter refreshLinksTableGroupSplitter,
            IEssbaseCellReader essbaseCellReader,
            ILoggerFacade logger
            )
        {
            _essbaseRefreshLinksConnectionService = essbaseRefreshLinksConnectionService;
            _refreshLinksCompleter = refreshLinksCompleter;
            _refreshLinksValidator = refreshLinksValidator;
            _refreshLinksTableGroupSplitter = refreshLinksTableGroupSplitter;
            _essbaseCellReader = essbaseCellReader;
            _logger = logger;
        }

        /// <summary>
        /// Returns the action items that the adaptor produced for values it read successfully;
        /// errors are reported through messages and the status item, not by throwing.
        /// </summary>
        public IEnumerable<RefreshLinksActionItem> RefreshLinksValues(EssbaseDataAdaptor adaptor, IRatDocument document, RefreshLinksStatusItem statusItem, IEnumerable<string> anchorIdsToRefresh)
        {
            var refreshProcessInfo = CreateRefreshProcessInfo(adaptor, document, statusItem, anchorIdsToRefresh);

            var connectionInfos = _essbaseRefreshLinksConnectionService.CreateConnectionInfos(refreshProcessInfo);

            foreach (var connectionInfo in connectionInfos)
            {
                ProcessItemTableGroup(refreshProcessInfo, connectionInfo);
            }

            // With no matching anchors nothing was processed, so the status is set to Done at 100%
            // directly and no summary message is added.
            if (refreshProcessInfo.AdaptorItems.IsNotEmpty())
            {
                AddSummaryMessage(refreshProcessInfo);
            }
            else
            {
                statusItem.PercentageComplete = 100;
                statusItem.Status = RefreshLinksStatus.Done;
            }

            // This runs after the summary is added, so the summary goes out in the same batch as
            // the per-item messages.
            SendMessages(refreshProcessInfo);

            return refreshProcessInfo.ActionItems;
        }

        private RefreshProcessInfo<EssbaseDataAdaptor> CreateRefreshProcessInfo(EssbaseDataAdaptor adaptor, IRatDocument document, RefreshLinksStatusItem statusItem, IEnumerable<string> anchorIdsToRefresh)
        {
            // Only null selects every anchor of the adaptor type; an empty id list still goes to
            // the id-filtered lookup.
            var adaptorItems = anchorIdsToRefresh == null
                ? GetAdaptorDataObjectsAll(adaptor, document)
                : GetAdaptorDataObjectsByIds(adaptor, document, anchorIdsToRefresh);

            return new RefreshProcessInfo<EssbaseDataAdaptor>(adaptor, document, statusItem, adaptorItems);
        }

        private IReadOnlyCollection<ITagAnchor> GetAdaptorDataObjectsAll(EssbaseDataAdaptor adaptor, IRatDocument document)
        {
            // Anchors are matched by the runtime full type name of the adaptor.
            return document.TagAnchors.GetAnchorsByAdaptorType(adaptor.GetType().FullName);
        }

        private IReadOnlyCollection<ITagAnchor> GetAdaptorDataObjectsByIds(EssbaseDataAdaptor adaptor, IRatDocument document, IEnumerable<string> anchorIdsToRefresh)
        {
            return document.TagAnchors.GetAnchorsByAdaptorType(adaptor.GetType().FullName, anchorIdsToRefresh);
        }

        private void ProcessItemTableGroup(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, EssbaseConnectionInfo connectionInfo)
        {
            // An indexed loop is used because the failing index decides which groups count as
            // remaining.
            for (int i = 0; i < connectionInfo.TableGroups.Count; i++)
            {
                try
                {
                    RefreshLinksTableGroup tableGroup = connectionInfo.TableGroups[i];
                    TryProcessItems(refreshProcessInfo, connectionInfo, tableGroup);
                }
                catch (DataAdaptors.Common.Exceptions.ConnectionInterruptedException ex)
                {
                    // The remaining items include the failing group itself. For example, with 4
                    // groups and a failure at i = 1, the anchors of groups 1, 2 and 3 are
                    // reported.
                    var remainingItems = GetRemainingItems(connectionInfo, i);
                    ProcessInterruptedConnectionError(refreshProcessInfo, connectionInfo, remainingItems, ex);
                    // The break ends only this connection; RefreshLinksValues moves on to the next
                    // connection. Exceptions of other types are not caught here and propagate.
                    break;
                }
                catch (TimeoutException ex)
                {
                    var remainingItems = GetRemainingItems(connectionInfo, i);
                    ProcessTimeoutError(refreshProcessInfo, connectionInfo, remainingItems, ex);
                    break;
                }
            }
        }

        private void TryProcessItems(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, EssbaseConnectionInfo connectionInfo, RefreshLinksTableGroup tableGroup)
        {
            // Each stage takes the output of the one before it, so complete, then validate, then
            // split must keep this order.
            var completedTableGroup = _refreshLinksCompleter.CompleteItemTableGroup(refreshProcessInfo, connectionInfo, tableGroup);
            var validTableGroup = _refreshLinksValidator.GetValidTableGroup(refreshProcessInfo, connectionInfo, completedTableGroup);
            var tableGroups = _refreshLinksTableGroupSplitter.GetTableGroups(validTableGroup, connectionInfo);

            foreach (var currentTableGroup in tableGroups)
            {
                // Items are flattened in table order. GetReadValueDataObjects pairs them with read
                // values by index, so the reader must return cells in this same order.
                var items = currentTableGroup.Tables.SelectMany(t => t.Items).ToList();

                var readValues = ReadInvariantCultureValues(connectionInfo, currentTableGroup);
                var readValuesDataObjects = GetReadValueDataObjects(refreshProcessInfo, readValues, items);
                SetReadValues(refreshProcessInfo, connectionInfo, items, readValuesDataObjects);

                // Progress advances by each sub-group's item count, and only after its values have
                // been set.
                refreshProcessInfo.RegisterProcessedItems(currentTableGroup.ItemCount);
            }
        }

        private IReadOnlyList<Essbase.Data.EssbaseCellData> ReadInvariantCultureValues(EssbaseConnectionInfo connectionInfo, RefreshLinksTableGroup tableGroup)
        {
            return _essbaseCellReader.GetCellsData(tableGroup, connectionInfo.Connection);
        }

        private IReadOnlyList<IGenericDataObject> GetReadValueDataObjects(
            RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo,
            IReadOnlyList<Essbase.Data.EssbaseCellData> readValues,
            IReadOnlyList<RefreshLinkItem> items)
        {
            // Each parallel iteration writes only its own slot, so the array needs no locking and
            // keeps the same order as items.
            var readValueDataObjects = new IGenericDataObject[readValues.Count];

            // The anchor update and the adaptor's conversion run concurrently for different items.
            Parallel.For(0, readValues.Count, (i) =>
            {
                var item = items[i];
                var readValue = readValues[i];

                // The raw value is stored on the anchor before conversion, even when the
                // conversion later yields null.
                item.Anchor.Data.AdaptorLastReadValue = readValue.Value;

                readValueDataObjects[i] = GetReadValueDataObject(refreshProcessInfo, item, readValue.Value);
            });

            return readValueDataObjects;
        }

        private IGenericDataObject GetReadValueDataObject(
            RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo,
            RefreshLinkItem item,
            string readValue)
        {
            return refreshProcessInfo.Adaptor.GetReadValueDataObject(readValue, item.Anchor, item.DataObject, refreshProcessInfo.Document);
        }

        private static IReadOnlyCollection<ITagAnchor> GetRemainingItems(EssbaseConnectionInfo connectionInfo, int groupIndex)
        {
            // Skip(groupIndex) keeps the group at groupIndex, so its anchors are included in the
            // result.
            return connectionInfo.TableGroups
                .Skip(groupIndex)
                .SelectMany(g => g.Tables.SelectMany(t => t.Items.Select(i => i.Anchor)))
                .ToReadOnly();
        }

        private void SetReadValues(
            RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo,
            EssbaseConnectionInfo connectionInfo,
            IReadOnlyList<RefreshLinkItem> items,
            IReadOnlyList<IGenericDataObject> readValueDataObjects)
        {
            // The loop is bounded by the converted values; items is indexed in parallel with them.
            for (var i = 0; i < readValueDataObjects.Count; i++)
            {
                ITagAnchor anchor = items[i].Anchor;
                IGenericDataObject readValue = readValueDataObjects[i];

                // A null conversion adds an error message for that anchor and counts one error,
                // and no action item is produced.
                if (readValue == null)
                {
                    RegisterInvalidValueError(refreshProcessInfo, connectionInfo, anchor);
                    continue;
                }

                var actionItem = refreshProcessInfo.Adaptor.CreateRefreshLinksItem(anchor, readValue, refreshProcessInfo.Document);

                // A null action item is skipped without registering an error.
                if (actionItem != null)
                {
                    refreshProcessInfo.AddActionItem(actionItem);
                }
            }
        }

        private void RegisterInvalidValueError(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, EssbaseConnectionInfo connectionInfo, ITagAnchor item)
        {
            // The resource format is filled with the connection name only.
            var message = string.Format(Essbase.Properties.Resources.EssbaseDataAdaptorNullValueMessage, connectionInfo.Connection.Name);
            AddMessageItem(refreshProcessInfo, item, message);
            refreshProcessInfo.StatusItem.RegisterError();
        }

        private void ProcessInterruptedConnectionError(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, EssbaseConnectionInfo connectionInfo, IReadOnlyCollection<ITagAnchor> items, Exception exception)
        {
            // The format arguments are the connection name and the number of anchors affected.
            var message = string.Format(DataAdaptors.Common.Properties.Resources.ConnectionInterruptedMessage, connectionInfo.Connection.Name, items.Count);

            _logger.Error($"Connection {connectionInfo.Connection.Name} is interrupted: {exception}");

            ProcessConnectionError(refreshProcessInfo, items, message);
        }

        private void ProcessTimeoutError(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, EssbaseConnectionInfo connectionInfo, IReadOnlyCollection<ITagAnchor> items, Exception exception)
        {
            var message = string.Format(DataAdaptors.Common.Properties.Resources.TimeoutError, connectionInfo.Connection.Name, items.Count);

            _logger.Error($"Timeout in connection {connectionInfo.Connection.Name}: {exception}");

            ProcessConnectionError(refreshProcessInfo, items, message);
        }

        private void ProcessConnectionError(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, IReadOnlyCollection<ITagAnchor> items, string message)
        {
            // One message is added for the whole connection, with no anchor attached.
            AddMessageItem(refreshProcessInfo, message);

            foreach (var tagAnchor in items)
            {
                // Affected anchors keep their old values and are only marked unvalidated.
                tagAnchor.Data.AdaptorStatus = DataAdaptorStatus.Unvalidated;
            }

            // Every remaining anchor counts as one error.
            refreshProcessInfo.RegisterErrors(items.Count);
        }

        private void AddSummaryMessage(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo)
        {
            // Counts are formatted with the document's format culture; the CultureInfo constructor
            // throws for an unknown culture name.
            var cultureInfo = new CultureInfo(refreshProcessInfo.Document.FormatCulture);

            // The total counts every adaptor item, including those that failed.
            string totalItemsPulledMessage = FormatNumber(refreshProcessInfo.AdaptorItems.Count, cultureInfo);
            bool isProcessingSuccessful = IsProcessingSuccessful(refreshProcessInfo);
            var summaryMessage = new MessageItem
            {
                Category = MessageCategoryType.DataAdaptorRefresh,
                Date = DateTime.Now,
                Status = isProcessingSuccessful ? MessageItemStatusEnum.Done : MessageItemStatusEnum.Error,
                Message = isProcessingSuccessful
                    ? string.Format(Essbase.Properties.Resources.EssbaseRefreshLinksValuesSuccessMessage, totalItemsPulledMessage)
                    : string.Format(Essbase.Properties.Resources.EssbaseRefreshLinksValuesNotSuccessMessage, totalItemsPulledMessage, FormatNumber(refreshProcessInfo.StatusItem.ErrorsFound, cultureInfo)),
            };

            refreshProcessInfo.AddMessage(summaryMessage);
        }

        private static string FormatNumber(int number, CultureInfo cultureInfo)
        {
            return number.ToString(cultureInfo.NumberFormat);
        }

        private static bool IsProcessingSuccessful(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo)
        {
            RefreshLinksStatus processingStatus = refreshProcessInfo.StatusItem.Status;
            // AbortedOrDoneSomeErrors also counts as success, so the success text is used. Any
            // other status produces an Error message that includes the error count.
            return processingStatus == RefreshLinksStatus.Done ||
                processingStatus == RefreshLinksStatus.AbortedOrDoneSomeErrors;
        }

        private void AddMessageItem(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, string message)
        {
            // Passing a null anchor makes the message general rather than tied to one anchor.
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

        private static void SendMessages(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo)
        {
            // No event is raised when there are no messages.
            if (refreshProcessInfo.Messages.Count == 0) return;

            // Messages are ordered by Date ascending; the summary uses DateTime.Now, so it usually
            // sorts last.
            DomainEvents.Raise(new SendUserNotificationMessagesEvent(refreshProcessInfo.Messages.OrderBy(message => message.Date)));
        }
    }
}
