using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    /// <summary>
    /// Inserts a TC field at the start of the segment so the table of contents can pick up that
    /// segment's entry.
    /// </summary>
    internal sealed class TableOfContentsProcessor : SegmentProcessorBase, ITableOfContentsProcessor
    {
        protected override void ProcessImpl(Document document, Section segmentContent, IRaSegment segment)
        {
            // A null, empty or whitespace-only entry adds no field, so the segment is left out of
            // the table of contents.
            if (string.IsNullOrWhiteSpace(segment.TableOfContentsEntry))
            {
                return;
            }

            // \l sets the entry level and \f sets the table identifier. The entry text is placed
            // inside quotes, with backslashes and quotes escaped.
            string entryText = segment.TableOfContentsEntry.Replace("\\", "\\\\").Replace("\"", "\\\"");
            document.Fields.Create(
                segmentContent.Range.Start,
                $"TC \"{entryText}\" \\l {segment.TableOfContentsEntryLevel} \\f Default");
        }
    }
}
