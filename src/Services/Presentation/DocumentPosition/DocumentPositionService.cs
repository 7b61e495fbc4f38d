/*
 * Maps a tag annotation range start to the Telerik positions that bound it. GetStart takes the
 * Start() position of the start marker, and GetEnd follows the start's End link to the paired end
 * marker and takes its End() position.
 */
namespace Services.Presentation.DocumentPosition
{
    using Common;
    using Data;
    using global::Services.Presentation.Contracts;
    using Telerik.Windows.Documents;

    internal sealed class DocumentPositionService : IDocumentPositionService
    {
        public Telerik.Windows.Documents.DocumentPosition GetStart(DataTagAnnotationRangeStart inline)
        {
            return inline.Start();
        }

        public Telerik.Windows.Documents.DocumentPosition GetEnd(DataTagAnnotationRangeStart inline)
        {
            return inline.End.End();
        }
    }
}
