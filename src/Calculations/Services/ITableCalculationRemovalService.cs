/*
 * Extends the public removal contract with a call that removes one calculation from a document's
 * table through a table data adaptor. A flag says whether the call is part of a batch update of
 * tag anchors.
 */
namespace Calculations.Services {
    using Calculations.Models;
    using Data;
    using Contracts;
    using Data.Interfaces;
    using global::Services.Contracts.CalculationAdaptor;

    internal interface ITableCalculationRemovalService : Contracts.ITableCalculationRemovalService {
        void RemoveCalculation(
            IRatDocument document,
            ITableReference tableReference,
            TableDataAdaptor tableDataAdaptor,
            Calculation calculation,
            bool isPartOfBatchUpdatesOfTagAnchors);
    }
}
