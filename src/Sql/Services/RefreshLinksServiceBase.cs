/*
 * Refreshes linked values from data connections. Subclasses supply RefreshLinksValues and the
 * conversion hooks, while this base gathers the anchors, groups them by connection, records
 * failures and builds user messages. All of these steps share one RefreshProcessInfo.
 * CreateConnectionInfos needs the one made by CreateRefreshProcessInfo. SetReadValue adds action
 * items to it. Every error path marks anchors as Fail, adds messages through the adaptor and
 * raises the status item's error count. AddSummaryMessage reads that status, so it belongs after
 * all reads and errors, and SendMessages comes once every message has been added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Common.Enums;
using Common.Events;
using Common.Extensions;
using Data;
using Data.Events;
using Data.Interfaces;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.Exceptions;
using DataAdaptors.Common.Properties;
using DataAdaptors.Common.RefreshLinksService;
using EnsureThat;
using Prism.Logging;

namespace Sql.Services
{
    public abstract class RefreshLinksServiceBase<TAdaptor, TConnection> : IRefreshLinksService<TAdaptor>
        where TAdaptor : BaseDataAdaptor, IDataTagProvider, IDataAdaptor
        where TConnection : class, IGenericDataConnection
    {
        protected ILoggerFacade Logger { get; }

        protected RefreshLinksServiceBase(ILoggerFacade logger)
        {
            Ensure.That(logger, nameof(logger)).IsNotNull();

            Logger = logger;
        }

        /// <summary>
        /// Format strings supplied by subclasses. The progress message takes the item number and
        /// the total as {0} and {1}. NullValueErrorMessage, FetchingValueErrorMessage and
        /// ConnectionFailedMessage take the connection name as {0}. The success message takes the
        /// item total, and the non-success message takes the total and the error count.
        /// ConnectionNotFoundMessage is used unformatted.
        /// </summary>
        protected abstract string RefreshLinksValuesProgressMessage { get; }
        protected abstract string NullValueErrorMessage { get; }
        protected abstract string FetchingValueErrorMessage { get; }
        protected abstract string RefreshValuesSuccessMessage { get; }
        protected abstract string RefreshValuesNotSuccessMessage { get; }
        protected abstract string ConnectionNotFoundMessage { get; }
        protected abstract string ConnectionFailedMessage { get; }

        /// <summary>
        /// Progress is a whole percentage; multiplying by 100 before the integer division keeps
        /// precision, so 3 of 8 items gives 300 / 8 = 37.
        /// </summary>
        protected static void ReportProgress(RefreshProcessInfo<TAdaptor> refreshProcessInfo, int itemsCount)
        {
            refreshProcessInfo.StatusItem.ReportProgress(100 * itemsCount / refreshProcessInfo.TotalItems);
        }

        /// <summary>
        /// Both numbers use N0 in the UI culture, so item 1234 of 5678 shows as 1,234 and 5,678
        /// under an English culture.
        /// </summary>
        protected string GetStatusMessage(int itemNumber, int totalItems)
        {
            return string.Format(RefreshLinksValuesProgressMessage, itemNumber.ToString("N0", CultureInfo.CurrentUICulture),
                                 totalItems.ToString("N0", CultureInfo.CurrentUICulture));
        }

        /// <summary>
        /// Handles a connection lost partway through a read. Every given item fails and counts as
        /// an error, one message names the connection and the number of items lost, and the shared
        /// item counter moves past them.
        /// </summary>
        protected void ProcessInterruptedConnectionError(RefreshProcessInfo<TAdaptor> refreshProcessInfo,
                                                         ConnectionInfo<TConnection> connectionInfo,
                                                         ref int itemCounter, IReadOnlyCollection<ITagAnchor> items, Exception exception)
        {
            var message = string.Format(Resources.ConnectionInterruptedMessage,
                         connectionInfo.Connection.Name, items.Count);

            AddMessageItem(refreshProcessInfo, message);

            Logger.Error(
                $"Connection {connectionInfo.Connection.Name} is interrupted: {exception}");

            foreach (var item in items)
            {
                item.Data.AdaptorStatus = DataAdaptorStatus.Fail;
            }

            refreshProcessInfo.StatusItem.RegisterErrors(items.Count);

            // The ref parameter is the caller's own variable, and Interlocked.Add updates it
            // atomically, so concurrent callers sharing one counter do not lose increments.
            Interlocked.Add(ref itemCounter, items.Count);
            // The item number shown is the updated counter minus the connection's FailedItems
            // count, and the progress below is computed from that FailedItems count rather than
            // from the counter.
            refreshProcessInfo.StatusItem.StatusMessage = GetStatusMessage(itemCounter - connectionInfo.FailedItems.Count,
                refreshProcessInfo.TotalItems);

            ReportProgress(refreshProcessInfo, connectionInfo.FailedItems.Count);
        }

        /// <summary>
        /// Covers a read value that gives no data object: one message tied to the anchor and one
        /// error are added, but the anchor's status is not changed here.
        /// </summary>
        protected void RegisterInvalidValueError(RefreshProcessInfo<TAdaptor> refreshProcessInfo,
                                                 ConnectionInfo<TConnection> connectionInfo, ITagAnchor item)
        {
            var message = string.Format(NullValueErrorMessage, connectionInfo.Connection.Name);

            AddMessageItem(refreshProcessInfo, item, message);
            refreshProcessInfo.StatusItem.RegisterError();
        }

        /// <summary>
        /// Each item of a failed fetch gets its own message and Fail status, and the error count
        /// rises by the item count. One log entry then lists every anchor's ID and type, followed
        /// by the exception.
        /// </summary>
        protected void RegisterFetchValueErrors(RefreshProcessInfo<TAdaptor> refreshProcessInfo,
                                                ConnectionInfo<TConnection> connectionInfo,
                                                IReadOnlyCollection<ITagAnchor> items, Exception exception)
        {
            var message = string.Format(FetchingValueErrorMessage, connectionInfo.Connection.Name);

            foreach (var item in items)
            {
                AddMessageItem(refreshProcessInfo, item, message);
                item.Data.AdaptorStatus = DataAdaptorStatus.Fail;
            }

            refreshProcessInfo.StatusItem.RegisterErrors(items.Count);

            Logger.Error(
                $"{GetAdaptorName(refreshProcessInfo)}" +
                " Data Adaptor - Refresh Links Values - Failed items:" +
                Environment.NewLine +
                string.Join(Environment.NewLine,
                            items.Select(item => $"\tAnchorID={item.Id}, Type={item.Data.Type}")) +
                Environment.NewLine +
                exception);
        }

        /// <summary>
        /// Counts are formatted in the document's format culture with the default format, which has
        /// no group separators, so 1500 items show as 1500. A Done or AbortedOrDoneSomeErrors
        /// status gives a Done message. Any other status, including the Failed set by
        /// UpdateStatusItemErrors, gives an Error message that adds the error count.
        /// </summary>
        protected void AddSummaryMessage(RefreshProcessInfo<TAdaptor> refreshProcessInfo)
        {
            var culture = new CultureInfo(refreshProcessInfo.Document.FormatCulture);
            var totalItems = FormatNumber(refreshProcessInfo.AdaptorItems.Count, culture);
            var success = IsProcessingSuccessful(refreshProcessInfo);

            refreshProcessInfo.AddMessage(new MessageItem
            {
                Category = MessageCategoryType.DataAdaptorRefreshSummary,
                Date = DateTime.Now,
                Status = success ? MessageItemStatusEnum.Done : MessageItemStatusEnum.Error,
                Message = success
                    ? string.Format(RefreshValuesSuccessMessage, totalItems)
                    : string.Format(RefreshValuesNotSuccessMessage, totalItems,
                                    FormatNumber(refreshProcessInfo.StatusItem.ErrorsFound, culture))
            });
        }

        /// <summary>
        /// Fails every anchor of the connection, adds one message worded by the subclass for that
        /// connection, and adds the caller's errorsCount to the error total.
        /// </summary>
        protected void RegisterConnectionError(RefreshProcessInfo<TAdaptor> refreshProcessInfo, ConnectionInfo<TConnection> connectionInfo, TConnection connection, int errorsCount)
        {
            MarkItemsAsFailed(connectionInfo.Items);

            var message = GetConnectionErrorMessage(connection);

            AddMessageItem(refreshProcessInfo, message);

            UpdateStatusItemErrors(refreshProcessInfo, errorsCount);
        }

        private string GetAdaptorName(RefreshProcessInfo<TAdaptor> refreshProcessInfo)
        {
            return refreshProcessInfo.Adaptor.GetInfo().DisplayName;
        }

        /// <summary>
        /// Anchors are matched on the full runtime type name of the adaptor instance.
        /// </summary>
        private IReadOnlyCollection<ITagAnchor> GetAdaptorDataObjectsAll(TAdaptor adaptor, IRatDocument document)
        {
            return document.TagAnchors.GetAnchorsByAdaptorType(adaptor.GetType().FullName);
        }

        private IReadOnlyCollection<ITagAnchor> GetAdaptorDataObjectsByIds(TAdaptor adaptor, IRatDocument document, IEnumerable<string> anchorIdsToRefresh)
        {
            return document.TagAnchors.GetAnchorsByAdaptorType(adaptor.GetType().FullName, anchorIdsToRefresh);
        }

        /// <summary>
        /// A null id list selects every anchor of the adaptor type; any non-null list, even an
        /// empty one, goes through the id filter instead.
        /// </summary>
        protected RefreshProcessInfo<TAdaptor> CreateRefreshProcessInfo(TAdaptor adaptor, IRatDocument document,
                                           RefreshLinksStatusItem statusItem, IEnumerable<string> anchorIdsToRefresh)
        {
            var items = anchorIdsToRefresh == null ?
                GetAdaptorDataObjectsAll(adaptor, document) :
                GetAdaptorDataObjectsByIds(adaptor, document, anchorIdsToRefresh);

            return new RefreshProcessInfo<TAdaptor>(adaptor, document, statusItem, items);
        }

        protected static IGenericDataConnection TryFindConnectionById(IRatDocument document, string id)
        {
            return document.Connections.Items.FirstOrDefault(conn => conn.UniqueId == id);
        }

        /// <summary>
        /// A missing connection gives one ConnectionNotFoundMessage per anchor, while an existing
        /// connection gives a single message naming it. In both cases every anchor fails and counts
        /// as one error.
        /// </summary>
        protected void ProcessFailedConnectionError(RefreshProcessInfo<TAdaptor> refreshProcessInfo, IGenericDataConnection connection, IReadOnlyCollection<ITagAnchor> connectionItems)
        {
            MarkItemsAsFailed(connectionItems);

            if (connection == null)
            {
                foreach (var item in connectionItems)
                {
                    AddMessageItem(refreshProcessInfo, item, ConnectionNotFoundMessage);
                }
            }
            else
            {
                AddMessageItem(refreshProcessInfo, string.Format(ConnectionFailedMessage, connection.Name));
            }

            UpdateStatusItemErrors(refreshProcessInfo, connectionItems.Count);
        }

        /// <summary>
        /// Messages go out in one event, sorted by ascending Date whatever order they were added
        /// in.
        /// </summary>
        protected static void SendMessages(RefreshProcessInfo<TAdaptor> refreshProcessInfo)
        {
            DomainEvents.Raise(new SendUserNotificationMessagesEvent(
                                   refreshProcessInfo.Messages.OrderBy(message => message.Date)));
        }

        protected IReadOnlyCollection<ConnectionInfo<TConnection>> CreateConnectionInfos(RefreshProcessInfo<TAdaptor> refreshProcessInfo)
        {
            var connectionInfos = new List<ConnectionInfo<TConnection>>();

            // Anchors are grouped by the ConnectionId value in their configuration, so each group
            // holds every anchor bound to one connection id.
            var itemsByConnection = refreshProcessInfo.AdaptorItems.GroupBy(item => item.Data.Configuration.TryGetValue("ConnectionId"));
            foreach (var group in itemsByConnection)
            {
                var connection = TryFindConnectionById(refreshProcessInfo.Document, group.Key);
                var connectionItems = group.ToList();

                // Only connections whose status is Pass go on to be read. Every other group
                // is reported as failed here and is left out of the returned list.
                if (connection == null || connection.Status != DataAdaptorStatus.Pass)
                {
                    ProcessFailedConnectionError(refreshProcessInfo, connection, connectionItems);
                }
                else
                {
                    // Only usable connections are converted to TConnection by the subclass and
                    // paired with their anchors.
                    connectionInfos.Add(new ConnectionInfo<TConnection>(CreateConnectionFromGeneric(connection), connectionItems));
                }
            }

            return connectionInfos;
        }

        /// <summary>
        /// The read value is stored as text on the anchor before any check, so AdaptorLastReadValue
        /// is set even when the conversion below fails.
        /// </summary>
        protected void SetReadValue(RefreshProcessInfo<TAdaptor> refreshProcessInfo, ConnectionInfo<TConnection> connectionInfo, ItemInfo itemInformation,
                                    object readValue)
        {
            var item = itemInformation.Item;
            var stringReadValue = ReadValueToString(readValue);

            item.Data.AdaptorLastReadValue = stringReadValue;

            var readValueDataObject = GetReadValueDataObject(refreshProcessInfo, item, stringReadValue);
            // A null data object means the text gave no value: it is reported as an error, and no
            // action item is added.
            if (readValueDataObject == null)
            {
                RegisterInvalidValueError(refreshProcessInfo, connectionInfo, item);
                return;
            }

            var refreshLinksItem = CreateRefreshLinksItem(refreshProcessInfo.Adaptor, item, readValueDataObject,
                                                          refreshProcessInfo.Document);
            // A null action item from the subclass skips the anchor without registering an error.
            if (refreshLinksItem == null)
            {
                return;
            }

            refreshProcessInfo.AddActionItem(refreshLinksItem);
        }

        private static string FormatNumber(int number, CultureInfo cultureInfo)
        {
            return number.ToString(cultureInfo.NumberFormat);
        }

        private static bool IsProcessingSuccessful(RefreshProcessInfo<TAdaptor> refreshProcessInfo)
        {
            var status = refreshProcessInfo.StatusItem.Status;
            return status == RefreshLinksStatus.Done || status == RefreshLinksStatus.AbortedOrDoneSomeErrors;
        }

        /// <summary>
        /// Every call sets the overall status to Failed. Progress advances by the error count
        /// divided by the update interval in linear mode and multiplied by it otherwise, so 10
        /// errors with an interval of 5 add 2 in linear mode and 50 otherwise.
        /// </summary>
        private static void UpdateStatusItemErrors(RefreshProcessInfo<TAdaptor> refreshProcessInfo, int errorsCount)
        {
            refreshProcessInfo.StatusItem.ErrorsFound += errorsCount;
            refreshProcessInfo.StatusItem.Status = RefreshLinksStatus.Failed;
            refreshProcessInfo.StatusItem.PercentageComplete += refreshProcessInfo.IsLinearProgressUpdate
                                                                    ? errorsCount / refreshProcessInfo.ProgressValueUpdateInterval
                                                                    : errorsCount * refreshProcessInfo.ProgressValueUpdateInterval;
        }

        private static void MarkItemsAsFailed(IEnumerable<ITagAnchor> items)
        {
            foreach (var item in items)
            {
                item.Data.AdaptorStatus = DataAdaptorStatus.Fail;
            }
        }

        /// <summary>
        /// The message is not tied to any anchor. The adaptor builds every message item against the
        /// document.
        /// </summary>
        private void AddMessageItem(RefreshProcessInfo<TAdaptor> refreshProcessInfo, string message)
        {
            AddMessageItem(refreshProcessInfo, null, message);
        }

        private void AddMessageItem(RefreshProcessInfo<TAdaptor> refreshProcessInfo, ITagAnchor item, string message)
        {
            refreshProcessInfo.AddMessage(GetMessageItem(refreshProcessInfo, item, message));
        }

        private MessageItem GetMessageItem(RefreshProcessInfo<TAdaptor> refreshProcessInfo, ITagAnchor item, string message)
        {
            return refreshProcessInfo.Adaptor.GetMessageItem(refreshProcessInfo.Document, item, message);
        }

        /// <summary>
        /// Subclass hooks. RefreshLinksValues runs the whole refresh, and the others turn raw read
        /// values into text, data objects and action items, and convert connections and word their
        /// error messages.
        /// </summary>
        public abstract IEnumerable<RefreshLinksActionItem> RefreshLinksValues(TAdaptor adaptor, IRatDocument document, RefreshLinksStatusItem statusItem, IEnumerable<string> anchorIdsToRefresh);
        protected abstract RefreshLinksActionItem CreateRefreshLinksItem(TAdaptor adaptor, ITagAnchor item, IGenericDataObject readValueDataObject,
                                                                         IRatDocument document);
        protected abstract IGenericDataObject GetReadValueDataObject(RefreshProcessInfo<TAdaptor> refreshProcessInfo, ITagAnchor item,
                                                                     string stringReadValue);
        protected abstract string ReadValueToString(object readValue);
        protected abstract TConnection CreateConnectionFromGeneric(IGenericDataConnection connection);
        protected abstract string GetConnectionErrorMessage(TConnection connection);

        /// <summary>
        /// True for ConnectionInterruptedException and any type derived from it.
        /// </summary>
        protected bool IsConnectionInterruptedException(Exception e)
        {
            return e is ConnectionInterruptedException;
        }
    }
}
