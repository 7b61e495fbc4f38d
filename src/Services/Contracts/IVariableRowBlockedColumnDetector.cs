/*
 * Given a taxonomy and a table layout definition, returns the indices of the blocked columns in
 * variable-row tables.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;
using TaxonomyData;
using TaxonomyData.Enums;

namespace Services.Contracts
{
    public interface IVariableRowBlockedColumnDetector
    {
        IEnumerable<int> GetBlockedColumnIndices(
            ApplicationTaxonomy taxonomy,
            ITableLayoutDefinition tableLayoutDefinition);
    }
}
