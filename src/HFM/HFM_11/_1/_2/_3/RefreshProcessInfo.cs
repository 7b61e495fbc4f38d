/*
 * Carries the shared state of one link refresh run: the data adaptor, the document, the status
 * item, the anchors to process and a progress update interval. Messages and action items are
 * gathered in concurrent bags, so they can be added from several threads at once and later drained
 * through the producer-consumer views.
 */
using log4net;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Data;
using EnsureThat;

namespace HFM.HFM_11._1._2._3
{
    sealed class RefreshProcessInfo
    {
        private readonly ConcurrentBag<MessageItem> _messages = new ConcurrentBag<MessageItem>();
        private readonly ConcurrentBag<RefreshLinksActionItem> _actionItems = new ConcurrentBag<RefreshLinksActionItem>();

        public RefreshProcessInfo(HFM_11_1_2_3_DataAdaptor adaptor, IRatDocument document, RefreshLinksStatusItem statusItem,
           IReadOnlyCollection<ITagAnchor> adaptorItems, int progressValueUpdateInterval)
        {
            Ensure.That(adaptor, "adaptor").IsNotNull();
            Ensure.That(document, "document").IsNotNull();
            Ensure.That(statusItem, "statusItem").IsNotNull();
            Ensure.That(adaptorItems, "adaptorItems").IsNotNull();
            Adaptor = adaptor;
            Document = document;
            StatusItem = statusItem;
            AdaptorItems = adaptorItems;
            ProgressValueUpdateInterval = progressValueUpdateInterval;
        }

        public HFM_11_1_2_3_DataAdaptor Adaptor { get; }

        public IRatDocument Document { get; }

        public RefreshLinksStatusItem StatusItem { get; }

        public IReadOnlyCollection<ITagAnchor> AdaptorItems { get; }

        public int TotalItems { get { return AdaptorItems.Count; } }

        /// <summary>
        /// Switches on at 100 items: 99 anchors give false, 100 or more give true.
        /// </summary>
        public bool IsLinearProgressUpdate { get { return TotalItems >= 100; } }

        public int ProgressValueUpdateInterval { get; }

        /// <summary>
        /// Returns the bag itself, not a copy, so TryTake on this view removes items from the run's
        /// store; ConcurrentBag keeps no insertion order.
        /// </summary>
        public IProducerConsumerCollection<MessageItem> Messages
        {
            get { return _messages; }
        }

        public IProducerConsumerCollection<RefreshLinksActionItem> ActionItems
        {
            get { return _actionItems; }
        }

        public void AddMessage(MessageItem message)
        {
            _messages.Add(message);
        }

        public void AddActionItem(RefreshLinksActionItem actionItem)
        {
            _actionItems.Add(actionItem);
        }
    }
}
