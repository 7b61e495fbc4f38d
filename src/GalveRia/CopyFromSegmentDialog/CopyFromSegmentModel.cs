/*
 * Immutable record of one segment offered for copying: its rich-edit Document content, its
 * SegmentType and its full path, which the dialog's list sorts on.
 */
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;
using JetBrains.Annotations;

namespace GalveRia.CopyFromSegmentDialog
{
    internal sealed class CopyFromSegmentModel
    {
        public CopyFromSegmentModel([NotNull] Document document, SegmentType segmentType, string fullPath)
        {
            Document = document;
            SegmentType = segmentType;
            FullPath = fullPath;
        }

        public Document Document { get; }

        public SegmentType SegmentType { get; }

        public string FullPath { get; }
    }
}
