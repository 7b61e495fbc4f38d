/*
 * Makes tag anchors and XBRL tags agree in a non-DPM document: each XBRL tag's id is added to its
 * anchor if missing, then anchor ids with no matching XBRL tag are dropped, and all anchor changes
 * are saved once at the end.
 */
using System.Linq;
using Data;
using Tagging.Contracts;

namespace Tagging
{
    internal sealed class TagRelatedCollectionConsistencyService : ITagRelatedCollectionConsistencyService
    {
        public void Reconcile(IRatDocument document)
        {
            if (document.IsDPMDocument)
            {
                return;
            }

            ReconcileTagAnchorTagIds(document);
        }

        private static void ReconcileTagAnchorTagIds(IRatDocument document)
        {
            foreach (var xbrlTag in document.XbrlTags.Items)
            {
                var tagAnchor = document.TagAnchors.TryFind(xbrlTag.AnchorRef);
                if (tagAnchor != null && !tagAnchor.Tags.Contains(xbrlTag.Id))
                {
                    tagAnchor.Tags.Add(xbrlTag.Id);
                    document.TagAnchors.Update(tagAnchor);
                }
            }

            foreach (var tagAnchor in document.TagAnchors.Items)
            {
                // Iterating a copy lets ids be removed from Tags without altering the sequence
                // being looped over.
                foreach (var tagAnchorTagId in tagAnchor.Tags.ToList())
                {
                    if (document.XbrlTags.TryFind(tagAnchorTagId) == null)
                    {
                        tagAnchor.Tags.Remove(tagAnchorTagId);
                        document.TagAnchors.Update(tagAnchor);
                    }
                }
            }
            document.TagAnchors.SaveChanges();
        }
    }
}
