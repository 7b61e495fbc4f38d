using System.Collections.Concurrent;
using System.Collections.Generic;
using Common.Enums;
using Data;
using DataAdaptors.Common.Properties;
using EnsureThat;

namespace DataAdaptors.Common.RefreshLinksService {
    /// <summary>
    /// Defines the <see cref="RefreshProcessInfo{TAdaptor}" />.
    /// </summary>
    /// <typeparam name="TAdaptor">.</typeparam>
    public sealed class RefreshProcessInfo<TAdaptor> where TAdaptor : class, IDataAdaptor {
        /// <summary>
        /// Defines the ProgressFullValueThreshold.
        /// </summary>
        private const int ProgressFullValueThreshold = 100;

        /// <summary>
        /// Defines the _processedItemCount.
        /// </summary>
        private int _processedItemCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshProcessInfo{TAdaptor}"/> class.
        /// </summary>
        /// <param name="adaptor">The adaptor.</param>
        /// <param name="document">The document<see cref="IRatDocument"/>.</param>
        /// <param name="statusItem">The statusItem<see cref="RefreshLinksStatusItem"/>.</param>
        /// <param name="adaptorItems">The adaptorItems<see cref="IReadOnlyCollection{ITagAnchor}"/>.</param>
        public RefreshProcessInfo(TAdaptor adaptor, IRatDocument document, RefreshLinksStatusItem statusItem, IReadOnlyCollection<ITagAnchor> adaptorItems) {
            // adaptorItems is not checked here; a null value fails at the Count read below with
            // NullReferenceException.
            Ensure.That(adaptor, nameof(adaptor)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(statusItem, nameof(statusItem)).IsNotNull();

            this.Adaptor = adaptor;
            this.Document = document;
            this.StatusItem = statusItem;
            this.AdaptorItems = adaptorItems;

            // The interval is computed once, from the item count at construction.
            this.ProgressValueUpdateInterval = GetProgressValueUpdateInterval(adaptorItems.Count);
        }

        /// <summary>
        /// Gets the Adaptor.
        /// </summary>
        public TAdaptor Adaptor { get; }

        /// <summary>
        /// Gets the Document.
        /// </summary>
        public IRatDocument Document { get; }

        /// <summary>
        /// Gets the StatusItem.
        /// </summary>
        public RefreshLinksStatusItem StatusItem { get; }

        /// <summary>
        /// Gets the AdaptorItems.
        /// </summary>
        public IReadOnlyCollection<ITagAnchor> AdaptorItems { get; }

        /// <summary>
        /// Gets the Messages.
        /// </summary>
        public IProducerConsumerCollection<MessageItem> Messages { get; } = new ConcurrentBag<MessageItem>();

        /// <summary>
        /// Gets the ActionItems.
        /// </summary>
        public IProducerConsumerCollection<RefreshLinksActionItem> ActionItems { get; } = new ConcurrentBag<RefreshLinksActionItem>();

        /// <summary>
        /// Gets the TotalItems.
        /// </summary>
        public int TotalItems => this.AdaptorItems.Count;

        /// <summary>
        /// Gets the IsLinearProgressUpdate.
        /// </summary>
        public bool IsLinearProgressUpdate => this.TotalItems >= ProgressFullValueThreshold;

        /// <summary>
        /// Gets the ProgressValueUpdateInterval.
        /// </summary>
        public int ProgressValueUpdateInterval { get; }

        /// <summary>
        /// The GetProgressValueUpdateInterval.
        /// </summary>
        /// <param name="totalItems">The totalItems<see cref="int"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private static int GetProgressValueUpdateInterval(int totalItems) {
            // Handling an empty list first avoids dividing by zero in the branch below.
            if (totalItems == 0) {
                return ProgressFullValueThreshold;
            }
            // Below 100 items this is 100 divided by the count, and at 100 or more it is the count
            // divided by 100, using integer division. For example, 40 items give 2, 250 give 2 and
            // 150 give 1.
            return totalItems < ProgressFullValueThreshold
                    ? ProgressFullValueThreshold / totalItems
                    : totalItems / ProgressFullValueThreshold;
        }

        /// <summary>
        /// The AddMessage.
        /// </summary>
        /// <param name="message">The message<see cref="MessageItem"/>.</param>
        public void AddMessage(MessageItem message) {
            // Concurrent bags allow parallel workers to add messages and action items without
            // locking.
            this.Messages.TryAdd(message);
        }

        /// <summary>
        /// The AddActionItem.
        /// </summary>
        /// <param name="actionItem">The actionItem<see cref="RefreshLinksActionItem"/>.</param>
        public void AddActionItem(RefreshLinksActionItem actionItem) {
            this.ActionItems.TryAdd(actionItem);
        }

        /// <summary>
        /// The RegisterErrors.
        /// </summary>
        /// <param name="errorCount">The errorCount<see cref="int"/>.</param>
        public void RegisterErrors(int errorCount) {
            // Any reported error switches the whole status to AbortedOrDoneSomeErrors; later successful items do not
            // reset it.
            this.StatusItem.Status = RefreshLinksStatus.AbortedOrDoneSomeErrors;
            this.StatusItem.ErrorsFound += errorCount;

            // Failed items still count as processed, so progress can reach the total.
            this._processedItemCount += errorCount;
            this.StatusItem.StatusMessage = GetStatusMessage(this._processedItemCount, this.TotalItems);
            // Integer percentage, truncated. For example, 7 of 30 processed gives 23.
            this.StatusItem.PercentageComplete = this._processedItemCount * 100 / this.TotalItems;
        }

        /// <summary>
        /// The RegisterProcessedItems.
        /// </summary>
        /// <param name="count">The count<see cref="int"/>.</param>
        public void RegisterProcessedItems(int count) {
            // Progress text and percentage are refreshed on every call, shown as processed of
            // total.
            this._processedItemCount += count;
            this.StatusItem.StatusMessage = GetStatusMessage(this._processedItemCount, this.TotalItems);
            this.StatusItem.PercentageComplete = this._processedItemCount * 100 / this.TotalItems;
        }

        /// <summary>
        /// The RegisterError.
        /// </summary>
        /// <param name="item">The item<see cref="ITagAnchor"/>.</param>
        public void RegisterError(ITagAnchor item) {
            // Unlike RegisterErrors, this leaves the status message and percentage unchanged until
            // the next Register call.
            this._processedItemCount++;
            this.StatusItem.RegisterError();
            item.Data.AdaptorStatus = DataAdaptorStatus.Fail;
        }

        /// <summary>
        /// The GetStatusMessage.
        /// </summary>
        /// <param name="itemNumber">The itemNumber<see cref="int"/>.</param>
        /// <param name="totalItems">The totalItems<see cref="int"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private static string GetStatusMessage(int itemNumber, int totalItems) {
            return string.Format(Resources.RefreshLinksValuesProgressMessage, itemNumber, totalItems);
        }
    }
}
