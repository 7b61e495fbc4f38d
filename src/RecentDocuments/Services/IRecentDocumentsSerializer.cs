/*
 * Contract for turning a sequence of recent documents into an XML string and parsing it back.
 */
using System.Collections.Generic;
using RecentDocuments.Models;

namespace RecentDocuments.Services
{
    internal interface IRecentDocumentsSerializer
    {       
        string SerializeToXml(IEnumerable<RecentDocument> recentDocuments);

        IReadOnlyCollection<RecentDocument> DeserializeFromXml(string xml);
    }
}
