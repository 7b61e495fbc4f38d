/*
 * Keeps the most-recently-used document list in memory and seeds it, during construction, from
 * serialized XML in application settings. Each Add or Clear rewrites that setting, saves it, then
 * raises a domain event so listeners can react. Add moves a document to the front, keeps one copy
 * of it and caps the list length.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Common.Events;
using Common.Extensions;
using RecentDocuments.Models;
using RecentDocuments.Events;

namespace RecentDocuments.Services
{
    internal sealed class RecentDocumentsStore : IRecentDocumentsStore
    {
        private readonly IRecentDocumentsSerializer _recentDocumentsSerializer;
        private readonly IList<RecentDocument> _recentDocuments = new List<RecentDocument>();

        public RecentDocumentsStore(IRecentDocumentsSerializer recentDocumentsSerializer)
        {
            Ensure.That(recentDocumentsSerializer, nameof(recentDocumentsSerializer)).IsNotNull();

            _recentDocumentsSerializer = recentDocumentsSerializer;
            
            LoadRecentDocuments();
        }


        private void LoadRecentDocuments()
        {
            // A blank setting means nothing has been saved yet, and passing it on would fail the
            // serializer's non-blank check.
            if (string.IsNullOrWhiteSpace(Properties.Settings.Default.RecentDocuments))
            {
                return;
            }

            _recentDocuments.AddRange(_recentDocumentsSerializer.DeserializeFromXml(Properties.Settings.Default.RecentDocuments));
        }

        public IReadOnlyCollection<RecentDocument> Items
        {
            get => _recentDocuments.ToReadOnly();
        }

        public void Add(RecentDocument recentDocument)
        {
            Ensure.That(recentDocument, nameof(recentDocument)).IsNotNull();

            // Removal before insertion keeps one copy and moves it to the top; trimming after
            // insertion drops the oldest. With a maximum of 3, adding c to [b,c,d] gives [c,b,d];
            // then adding e gives [e,c,b,d], trimmed to [e,c,b].
            TryRemoveExistingItems(recentDocument);

            InsertNewItem(recentDocument);

            TrimItems();

            PersistChanges();

            RaiseRecentDocumentsChanged();
        }        

        public void Clear()
        {
            _recentDocuments.Clear();

            PersistChanges();

            RaiseRecentDocumentsChanged();
        }

        public bool IsEmpty => !Items.Any();

        private void TryRemoveExistingItems(RecentDocument recentDocument)
        {
            // The matches are copied with ToList before removal because the list cannot change
            // while Where is enumerating it.
            foreach (var rd in _recentDocuments.Where(rd => rd.Equals(recentDocument)).ToList())
            {
                _recentDocuments.Remove(rd);
            }
        }

        private void InsertNewItem(RecentDocument recentDocument)
        {
            _recentDocuments.Insert(0, recentDocument);
        }

        private void TrimItems()
        {
            // A maximum of zero leaves the list empty after every Add.
            while (_recentDocuments.Count > Properties.Settings.Default.MaxNumberOfRecentDocuments)
            {
                _recentDocuments.Remove(_recentDocuments.Last());
            }
        }

        private void PersistChanges()
        {
            Properties.Settings.Default.RecentDocuments = _recentDocumentsSerializer.SerializeToXml(Items);
            Properties.Settings.Default.Save();
        }

        private static void RaiseRecentDocumentsChanged()
            => DomainEvents.Raise(new RecentDocumentsChangedEvent());
    }
}
