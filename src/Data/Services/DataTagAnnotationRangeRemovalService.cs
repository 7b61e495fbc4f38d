/*
 * Strips data-tag annotation range markers out of a whole RadDocument or a DocumentFragment. Each
 * entry point validates its argument and then passes first the start markers and afterwards the
 * end markers to one shared helper, which detaches each marker from its parent paragraph.
 */
namespace Data.Services
{
    using System.Collections.Generic;

    using EnsureThat;

    using Telerik.Windows.Documents.Model;

    public static class DataTagAnnotationRangeRemovalService
    {
        public static void RemoveFromDocument(RadDocument document)
        {
            EnsureThat.Ensure.That(document, nameof(document)).IsNotNull();

            RemoveDataTagAnnotations(document.EnumerateChildrenOfType<DataTagAnnotationRangeStart>());
            RemoveDataTagAnnotations(document.EnumerateChildrenOfType<DataTagAnnotationRangeEnd>());
        }

        public static void RemoveFromDocumentFragment(DocumentFragment documentFragment)
        {
            EnsureThat.Ensure.That(documentFragment, nameof(documentFragment)).IsNotNull();

            RemoveDataTagAnnotations(documentFragment.EnumerateChildrenOfType<DataTagAnnotationRangeStart>());
            RemoveDataTagAnnotations(documentFragment.EnumerateChildrenOfType<DataTagAnnotationRangeEnd>());
        }

        /// <summary>
        /// Removes each given inline from its parent's Inlines collection; an inline whose parent
        /// is not a Paragraph, or is null, is left in place without error.
        /// </summary>
        private static void RemoveDataTagAnnotations(IEnumerable<Inline> inlines)
        {
            Ensure.That(inlines, nameof(inlines)).IsNotNull();

            foreach (Inline inline in inlines)
            {
                (inline.Parent as Paragraph)?.Inlines.Remove(inline);
            }
        }
    }
}
