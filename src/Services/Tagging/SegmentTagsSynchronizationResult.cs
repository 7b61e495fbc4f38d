/*
 * Compares an old and a new set of anchors and sorts the difference. Anchors found only in the old
 * set are reported as removed. Anchors found only in the new set are reported as duplicated if the
 * document's TagAnchors already holds their id, and as restored otherwise. One constructor takes
 * anchor presenters and the other takes plain ids. The parameterless constructor leaves every list
 * empty, so WasSynchronizationRequired is false.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using JetBrains.Annotations;
using Data;
using Data.Interfaces;

namespace Services.Tagging
{
    public sealed class SegmentTagsSynchronizationResult
    {
        private readonly List<IAnchorPresenter> _duplicatedAnchors = new List<IAnchorPresenter>();
        private readonly List<string> _restoredAnchorIds = new List<string>();
        private readonly List<string> _duplicatedAnchorIds = new List<string>();

        /// <summary>
        /// Starts as an empty list so the counts stay valid when a processing constructor never
        /// runs.
        /// </summary>
        public IReadOnlyList<string> RemovedAnchorIds { get; private set; } = new List<string>();

        public SegmentTagsSynchronizationResult()
        {
        }

        public SegmentTagsSynchronizationResult([NotNull] ISet<IAnchorPresenter> oldItems, [NotNull] ISet<IAnchorPresenter> newItems, [NotNull] IRatDocument document)
        {
            ProcessRemoveItems(oldItems, newItems);
            ProcessAddedItems(oldItems, newItems, document);
        }
        
        public SegmentTagsSynchronizationResult([NotNull] IReadOnlyCollection<string> oldItems, [NotNull] IReadOnlyCollection<string> newItems, [NotNull] IRatDocument document)
        {
            ProcessRemoveItems(oldItems, newItems);
            ProcessAddedItems(oldItems, newItems, document);
        }

        public IReadOnlyList<string> RestoredAnchorIds => _restoredAnchorIds;
        public IReadOnlyList<string> DuplicatedAnchorIds => _duplicatedAnchorIds;
        public IReadOnlyList<IAnchorPresenter> DuplicatedAnchors => _duplicatedAnchors;

        /// <summary>
        /// Indicates that there was some segments changes that has affected synchronization process.
        /// It can be restoring or initialization from empty state.
        /// </summary>
        public bool WasSynchronizationRequired => DuplicatedAnchors.Count > 0 || RestoredAnchorIds.Count > 0 || RemovedAnchorIds.Count > 0;

        /// <summary>
        /// Except has set semantics, so repeated ids collapse into one. For example, old {a, b} and
        /// new {b, c} give removed [a].
        /// </summary>
        private void ProcessRemoveItems(IEnumerable<string> oldItems, IEnumerable<string> newItems) => RemovedAnchorIds = oldItems.Except(newItems).ToList();

        private void ProcessAddedItems([NotNull] IEnumerable<string> oldItems, [NotNull] IEnumerable<string> newItems, [NotNull] IRatDocument document)
        {
            // With the same example, the added list is [c]. It goes to the duplicated list if
            // document.TagAnchors contains "c", and to the restored list otherwise.
            var anchorsAdded = newItems.Except(oldItems).ToList();
            if (!anchorsAdded.Any())
            {
                return;
            }

            foreach (var item in anchorsAdded)
            {
                if (IsDuplicate(item, document))
                {
                    _duplicatedAnchorIds.Add(item);
                }
                else
                {
                    _restoredAnchorIds.Add(item);
                }
            }
        }

        /// <summary>
        /// An added id counts as a duplicate when the document already lists it among its tag
        /// anchors.
        /// </summary>
        private static bool IsDuplicate(string item, IRatDocument document) => document.TagAnchors.Contains(item);

        /// <summary>
        /// Presenters are matched by their own equality. Only the TagIdRef of each removed
        /// presenter is kept, so RemovedAnchorIds holds ids in both constructor forms.
        /// </summary>
        private void ProcessRemoveItems(IEnumerable<IAnchorPresenter> oldItems, IEnumerable<IAnchorPresenter> newItems) => RemovedAnchorIds = oldItems.Except(newItems).Select(a => a.TagIdRef).ToList();

        private void ProcessAddedItems([NotNull] IEnumerable<IAnchorPresenter> oldItems, IEnumerable<IAnchorPresenter> newItems, IRatDocument document)
        {
            var anchorsAdded = newItems.Except(oldItems).ToList();
            if (!anchorsAdded.Any())
            {
                return;
            }
            
            foreach (var item in anchorsAdded)
            {
                if (IsDuplicate(item, document))
                {
                    // Duplicates found in the presenter form are stored as whole presenters in
                    // DuplicatedAnchors and not as ids. After this constructor,
                    // DuplicatedAnchorIds stays empty, and the id-based constructor leaves
                    // DuplicatedAnchors empty.
                    _duplicatedAnchors.Add(item);
                }
                else
                {
                    // Restored presenters are reduced to their TagIdRef, so RestoredAnchorIds has
                    // the same shape in both forms.
                    _restoredAnchorIds.Add(item.TagIdRef);
                }
            }
        }

        private bool IsDuplicate(IAnchorPresenter item, IRatDocument document) => document.TagAnchors.Contains(item.TagIdRef);
    }
}
