/*
 * Declares a lookup of significant decimals for a taxonomy node type, given a taxonomy, a table
 * code and cell codes.
 */
namespace Tagging.Scales.FixedFormat
{
    using Data;
    using System.Collections.Generic;

    internal interface ISignificantDecimalsSelector
    {
        uint GetSignificantDecimals(
            string taxonomyNodeType,
            ApplicationTaxonomy taxonomy,
            string tableCode,
            IEnumerable<CellCode> cellCodes);
    }
}
