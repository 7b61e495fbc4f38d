using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;

namespace Data.Extensions
{
    public static class RatDocumentExtensions
    {
        /// <summary>
        /// The editable content of every segment of the document, in the order of its segments.
        /// </summary>
        public static IEnumerable<Document> GetAllSegmentContents(this IRatDocument document)
        {
            return document.DocumentSegments.GetAllSegments().Select(segment => segment.NewContent);
        }
    }
}
