/*
 * Declares one void operation in three overloads, scoped to a whole IRatDocument, to a sequence of
 * table references, or to a single table reference.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;

namespace Services.Contracts.CalculationAdaptor
{
    public interface ICircularReferenceResolutionService
    {
        /// <summary>
        /// With no return value, callers see the outcome only through changes to the document they
        /// passed in.
        /// </summary>
        void ReplaceCircularCalculationsWithDefaultDataAdaptor(IRatDocument document);

        void ReplaceCircularCalculationsWithDefaultDataAdaptor(
            IRatDocument document,
            IEnumerable<ITableReference> tableReferences);

        void ReplaceCircularCalculationsWithDefaultDataAdaptor(
            IRatDocument document,
            ITableReference tableReference);
    }
}
