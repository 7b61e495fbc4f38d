namespace Services.Presentation.DocumentPosition
{
    using Common;
    using Data;
    using global::Services.Presentation.Contracts;
    using Telerik.Windows.Documents;

    internal sealed class DocumentPositionService : IDocumentPositionService
    {
        public DocumentPosition GetStart(DataTagAnnotationRangeStart inline)
        {
            return inline.Start();
        }

        /// <summary>
        /// The end position is taken from the end of the paired range-end inline, not from the
        /// start inline.
        /// </summary>
        public DocumentPosition GetEnd(DataTagAnnotationRangeStart inline)
        {
            return inline.End.End();
        }
    }
}
