/*
 * Document-level helpers for deleting and reading text between two positions, checking the first
 * section's break type, and finding annotation markers and fields by type. Paired markers are
 * matched on AnnotationID.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Selection;

namespace Common.TelerikExtensions
{
    public static class RadDocumentExtensions
    {
        /// <summary>
        /// Uses the document's own selection, so any selection it already held is replaced.
        /// </summary>
        public static void RemoveRange(this RadDocument document, DocumentPosition fromPosition,
            DocumentPosition toPosition)
        {
            document.Selection.Select(fromPosition, toPosition);

            var editor = new RadDocumentEditor(document);
            editor.Delete(false);
        }

        public static string GetText(this RadDocument document, DocumentPosition startPosition,
            DocumentPosition endPosition)
        {
            // A separate selection is built here, so the document's own selection is left as it
            // was.
            var seletion = new DocumentSelection(document);
            seletion.AddSelectionStart(startPosition);
            seletion.AddSelectionEnd(endPosition);
            return seletion.GetSelectedText();
        }

        public static bool IsFirstSectionContinuous(this RadDocument document)
        {
            // A document with no sections gives false.
            return document.Sections.Any() &&
                   document.Sections.First.PreviousSectionBreakType == SectionBreakType.Continuous;
        }

        public static IReadOnlyCollection<(TStart, TEnd)> GetPairedAnnotationMarkers<TStart, TEnd>(
            this RadDocument document)
            where TStart : AnnotationRangeStart
            where TEnd : AnnotationRangeEnd
        {
            // Starts and ends are each sorted by AnnotationID and then inner-joined on it, in
            // start ID order, so a marker with no partner is dropped. Example: starts with IDs 1,
            // 2, 3 and ends with IDs 2, 3 give pairs for 2 and 3 only. Two starts sharing an ID
            // with one end give two pairs.
            return GetPairedAnnotationMarkers(document.GetAnnotationMarkers<TStart>(),
                document.GetAnnotationMarkers<TEnd>());
        }

        public static IReadOnlyCollection<FieldRangeStart> GetFieldRangeStartsHavingFieldOfType<T>(
            this RadDocument document)
            where T : Field
        {
            // The is-test also accepts fields whose type derives from T.
            return document.EnumerateChildrenOfType<FieldRangeStart>().Where(f => f.Field is T).ToReadOnly();
        }

        private static IReadOnlyCollection<T> GetAnnotationMarkers<T>(this RadDocument document)
            where T : AnnotationMarkerBase
        {
            return document.EnumerateChildrenOfType<T>().OrderBy(am => am.AnnotationID).ToReadOnly();
        }

        private static IReadOnlyCollection<(TStart, TEnd)> GetPairedAnnotationMarkers<TStart, TEnd>(
            IEnumerable<TStart> annotationMarkerStarts, IEnumerable<TEnd> annotationMarkerEnds)
            where TStart : AnnotationRangeStart
            where TEnd : AnnotationRangeEnd
        {
            return annotationMarkerStarts.Join(annotationMarkerEnds, s => s.AnnotationID, e => e.AnnotationID,
                (s, e) => (s, e)).ToReadOnly();
        }
    }
}
