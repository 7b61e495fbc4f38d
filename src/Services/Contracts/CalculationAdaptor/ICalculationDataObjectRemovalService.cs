/*
 * Declares one void operation that replaces a calculation for a given ITagAnchor in a document,
 * using the supplied TableDataAdaptor.
 */
using Data;

namespace Services.Contracts.CalculationAdaptor
{
    public interface ICalculationDataObjectRemovalService
    {
        void ReplaceCalculationWithDefaultTableAdaptor(
            IRatDocument document,
            TableDataAdaptor tableDataAdaptor,
            ITagAnchor tagAnchor);
    }
}
