/*
 * Maps the start of a data tag annotation range to Telerik document positions at the start and the
 * end of that range.
 */
using Data;
using Telerik.Windows.Documents;

namespace Services.Presentation.Contracts
{
    // ReSharper disable InconsistentNaming
    public interface IDocumentPositionService
    {
        Telerik.Windows.Documents.DocumentPosition GetStart(DataTagAnnotationRangeStart inline);

        Telerik.Windows.Documents.DocumentPosition GetEnd(DataTagAnnotationRangeStart inline);
    }
    // ReSharper restore InconsistentNaming
}
