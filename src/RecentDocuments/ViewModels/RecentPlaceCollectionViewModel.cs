/*
 * Lists recent folders: one entry per distinct non-empty document location, labeled with a folder
 * name taken from the path.
 */
using Common.ViewModelInfrastructure;
using EnsureThat;
using RecentDocuments.Services;
using JetBrains.Annotations;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Extensions;
using Common.Collections;

namespace RecentDocuments.ViewModels
{
    internal sealed class RecentPlaceCollectionViewModel : ViewModel, IRecentPlaceCollectionViewModel
    {
        private readonly IRecentDocumentsStore _recentDocumentsStore;
        public SyncObservableCollection<RecentPlaceViewModel> RecentPlaces { get; } = new SyncObservableCollection<RecentPlaceViewModel>();

        public RecentPlaceCollectionViewModel([NotNull] IRecentDocumentsStore recentDocumentsStore)
        {
            Ensure.That(recentDocumentsStore, nameof(recentDocumentsStore))
                .IsNotNull();

            _recentDocumentsStore = recentDocumentsStore;
        }

        public void Refresh()
        {
            // Distinct uses ordinal string equality, so locations differing only in case or a
            // trailing backslash appear twice.
            var recentPlaces = _recentDocumentsStore.Items
                .Select(rd => rd.Location)
                .Where(p => !string.IsNullOrEmpty(p))
                .Distinct()
                .Select(p => new RecentPlaceViewModel(GetFolderName(p), p));

            RecentPlaces.Clear();
            RecentPlaces.AddRange(recentPlaces);
        }
        
        private static string GetFolderName(string recentPlace)
        {
            // Splits on backslashes: C:\Docs\Reports gives Reports, while C:\ gives C: and an
            // empty last part, so C: is used.
            var dirs = Regex.Split(recentPlace, @"\\", RegexOptions.IgnorePatternWhitespace);
            var name = string.IsNullOrEmpty(dirs.Last()) ? dirs.First() : dirs.Last();
            // If that part is empty too, as with \\ giving three empty parts, fall back to the
            // last non-empty part, else the whole path.
            return string.IsNullOrEmpty(name) ? dirs.LastOrDefault(d => d.Length > 0) ?? recentPlace : name;
        }
    }
}
