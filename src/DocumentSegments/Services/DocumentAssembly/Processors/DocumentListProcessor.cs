/*
 * Renumbers a segment's abstract numbering lists so their ids continue after the highest id
 * already in the target document, keeping the two documents' ids apart when content is merged.
 */
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;

namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    internal sealed class DocumentListProcessor : IDocumentListProcessor
    {
        public void Process(AbstractNumberingListCollection sectionNumberingLists, Document document)
        {
            Ensure.That(sectionNumberingLists, nameof(sectionNumberingLists)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();
            if (!sectionNumberingLists.Any())
            {
                return;
            }

            // Example: target ids 0, 1 and 4 give maxId 4, so three incoming lists become 5, 6 and
            // 7. A target with no lists gives -1, and the incoming lists start at 0.
            int maxId = GetMaximumListId(document);
            foreach (AbstractNumberingList numberingList in sectionNumberingLists)
            {
                numberingList.Id = ++maxId;
            }
        }

        private static int GetMaximumListId(Document document)
        {
            return !document.AbstractNumberingLists.Any()
                ? -1
                : document.AbstractNumberingLists.Max(l => l.Id);
        }
    }
}
