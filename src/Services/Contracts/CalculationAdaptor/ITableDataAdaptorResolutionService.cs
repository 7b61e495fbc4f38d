/*
 * Declares a lookup that returns the TableDataAdaptor for one table reference within a given
 * document.
 */
using Data;
using Data.Interfaces;

namespace Services.Contracts.CalculationAdaptor
{
    public interface ITableDataAdaptorResolutionService
    {
        TableDataAdaptor GetTableDataAdaptor(IRatDocument document, ITableReference tableReference);
    }
}
