/*
 * Contract for the recent-documents list: read its items, add one, or empty it.
 */
using System.Collections.Generic;
using RecentDocuments.Models;

namespace RecentDocuments.Services
{
    internal interface IRecentDocumentsStore
    {
        IReadOnlyCollection<RecentDocument> Items { get; }

        void Add(RecentDocument recentDocument);

        void Clear();
    }
}
