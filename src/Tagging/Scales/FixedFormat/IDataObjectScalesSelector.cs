/*
 * Declares one step that sets up scales for a generic data object from its taxonomy node type,
 * numeric kind, author settings, taxonomy, conditional value and cell codes.
 */
namespace Tagging.Scales.FixedFormat
{
    using System.Collections.Generic;

    using Data;
    using Data.Interfaces;

    internal interface IDataObjectScalesSelector
    {
        void InitializeScalesForDataObject(IGenericDataObject dataObject,
                                           string taxonomyNodeType,
                                           NumericTypeEnum numericType,
                                           IAuthorSettings documentSettings,
                                           ApplicationTaxonomy taxonomy,
                                           string conditionalValue,
                                           ICollection<CellCode> cellCodes);
    }
}
