/*
 * Decides whether an opened file path goes into the recent list. It classifies the path by its
 * prefix and drops web paths. Any other path is split into a file name and a directory and handed
 * to the store, which handles ordering and saving.
 */
using System.IO;
using System.Text.RegularExpressions;
using EnsureThat;
using Data;
using RecentDocuments.Contracts;
using RecentDocuments.Models;

namespace RecentDocuments.Services
{
    internal sealed class RecentDocumentsService : IRecentDocumentsService
    {
        private readonly IRecentDocumentsStore _recentDocumentsStore;

        public RecentDocumentsService(IRecentDocumentsStore recentDocumentsStore)
        {
            Ensure.That(recentDocumentsStore, nameof(recentDocumentsStore)).IsNotNull();

            _recentDocumentsStore = recentDocumentsStore;
        }

        public void TryAddToRecentDocuments(string filePath)
        {
            Ensure.That(filePath, nameof(filePath)).IsNotNullOrWhiteSpace();

            var locationType = GetLocationType(filePath);
            
            // Web locations are never added; local and network paths are.
            if (locationType == RecentDocumentsLocationType.Web)
            {
                return;
            }

            _recentDocumentsStore.Add(new RecentDocument(GetFileName(filePath), GetLocation(filePath)));
        }

        private static RecentDocumentsLocationType GetLocationType(string location)
        {
            // Drive-letter paths such as "C:\docs\a.txt" are local; "C:/docs/a.txt" fails this
            // test because only a backslash is accepted after the colon.
            if (Regex.IsMatch(location, @"^[a-zA-Z][\:][\\]"))
            {
                return RecentDocumentsLocationType.Local;
            }
                
            // A leading double backslash, as in "\\server\share\a.txt", marks a UNC network path.
            if (Regex.IsMatch(location, @"^[\\][\\]"))
            {
                return RecentDocumentsLocationType.Network;        
            }
            
            // Anything matching neither pattern is treated as web, so relative paths and URLs
            // are skipped as well.
            return RecentDocumentsLocationType.Web;
        }

        private static string GetFileName(string filePath)
            => Path.GetFileName(filePath);

        /// <summary>
        /// For "C:\docs\a.txt" this gives "C:\docs", which is paired with "a.txt" from GetFileName.
        /// </summary>
        private static string GetLocation(string filePath)
            => Path.GetDirectoryName(filePath);
    }
}
